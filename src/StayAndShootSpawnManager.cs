/*
 * Spawn group for enemies that move down to a set y, stay and shoot, wait, then leave at their own
 * speed. It copies those five settings onto each child's StayAndShoot after the base Enemy
 * settings. ShootSpreadTank and StrafeAndShoot groups build on this, so their children need
 * StayAndShoot too.
 */
using UnityEngine;

public class StayAndShootSpawnManager : SpawnGroupInfo
{
	public float MoveDownSpeed = 5f;
	public float MoveUpSpeed = 3f;
	public float StayAtY = 5.5f;
	public float StayAndShootTime = 5f;
	public float AfterShootWaitTime = 2f;

	override protected void InitializeParam(Transform child)
	{
		base.InitializeParam(child);

		var stayAndShoot = child.GetComponent<StayAndShoot>();
		stayAndShoot.MoveDownSpeed = MoveDownSpeed;
		stayAndShoot.MoveUpSpeed = MoveUpSpeed;
		stayAndShoot.StayAtY = StayAtY;
		stayAndShoot.StayAndShootTime = StayAndShootTime;
		stayAndShoot.AfterShootWaitTime = AfterShootWaitTime;
	}
}
