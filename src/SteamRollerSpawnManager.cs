using UnityEngine;

public class SteamRollerSpawnManager : SpawnGroupInfo
{
	public float MoveSpeedNormal = 3f;
	public float MoveSpeedOnHit = 1f;
	public float OnHitDelay = 0.5f;

	override protected void Start()
	{
		// base.Start runs first, so the random x chosen below comes after the group's children are
		// set up; the group, children and all, is then moved there.
		base.Start();

		if (name.Contains("1x")) {
			var rnd = Random.value;
			if (rnd < 1f / 3f)
				spawnPosition.x = -2.5f;
			else if (rnd > 2f / 3f)
				spawnPosition.x = 2.5f;
			transform.position = spawnPosition;
		}
	}

	override protected void InitializeParam(Transform child)
	{
		base.InitializeParam(child);

		var steamRoller = child.GetComponent<SteamRoller>();
		steamRoller.MoveSpeedNormal = MoveSpeedNormal;
		steamRoller.MoveSpeedOnHit = MoveSpeedOnHit;
		steamRoller.OnHitDelay = OnHitDelay;
	}
}
