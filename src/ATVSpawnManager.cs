/*
 * Spawn group for ATV enemies that passes speed, loop time and the shooting flag from the group
 * onto every child's ATVEnemy.
 */
using UnityEngine;

public class ATVSpawnManager : SpawnGroupInfo
{
	public bool isShootingATV;
	public float speed = 4f;
	public float loopTime = 3f;

	override protected void Start()
	{
		// Only looping-ATV groups are flipped, half the time. For example, an x of 3 becomes -3
		// when Random.value is 0.7. The move happens before base.Start sets up the children.
		if (groupType == SpawnGroupType.LoopingATV && Random.value > 0.5f)
			spawnPosition.x = -spawnPosition.x; // flip initial position for 50%
		transform.position = spawnPosition;
		base.Start();
	}

	override protected void InitializeParam(Transform child)
	{
		base.InitializeParam(child);

		var atv = child.GetComponent<ATVEnemy>();
		atv.speed = speed;
		atv.loopTime = loopTime;
		atv.isShootingATV = isShootingATV;
	}
}
