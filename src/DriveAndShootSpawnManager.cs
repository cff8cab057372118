/*
 * Spawn group for drive-and-shoot enemies. On start, groups whose name contains "1x" pick one of
 * three lanes. Then every child's DriveAndShoot gets the group's move speed, shooting height,
 * shooting time, wait time and target y.
 */
using UnityEngine;

public class DriveAndShootSpawnManager : SpawnGroupInfo
{
	public float TargetYWhenStopShooting = 0f;
	public float MoveSpeedNormal = 5f;
	public float ShootAtY = 5.5f;
	public float ShootTime = 5f;
	public float AfterShootWaitTime = 1f;

	override protected void Start()
	{
		if (name.Contains("1x")) {
			var rnd = Random.value;
			// The random value is split into thirds. Below 1/3 sets x to -2.5 and above 2/3 sets
			// it to 2.5. The middle third keeps the prefab's own x, so 0.5 leaves it unchanged.
			if (rnd < 1f / 3f)
				spawnPosition.x = -2.5f;
			else if (rnd > 2f / 3f)
				spawnPosition.x = 2.5f;
			transform.position = spawnPosition;
		}

		base.Start();
	}

	override protected void InitializeParam(Transform child)
	{
		base.InitializeParam(child);

		var driveAndShoot = child.GetComponent<DriveAndShoot>();
		driveAndShoot.MoveSpeedNormal = MoveSpeedNormal;
		driveAndShoot.ShootAtY = ShootAtY;
		driveAndShoot.TargetYWhenStopShooting = TargetYWhenStopShooting;
		driveAndShoot.ShootTime = ShootTime;
		driveAndShoot.AfterShootWaitTime = AfterShootWaitTime;
	}
}
