/*
 * Stay-and-shoot group that also gives each child's StrafeAndShoot its x limits, strafe speed and
 * direction-change time. Each child needs Enemy, StayAndShoot and StrafeAndShoot components.
 */
using UnityEngine;

public class StrafeAndShootSpawnManager : StayAndShootSpawnManager
{
	public float xMin = -4f;
	public float xMax = 4f;
	public float StrafeSpeed = 5f;
	public float SecondsToChangeDirection = 0.3f;

	override protected void InitializeParam(Transform child)
	{
		base.InitializeParam(child);

		var strafeAndShoot = child.GetComponent<StrafeAndShoot>();
		strafeAndShoot.xMin = xMin;
		strafeAndShoot.xMax = xMax;
		strafeAndShoot.StrafeSpeed = StrafeSpeed;
		strafeAndShoot.SecondsToChangeDirection = SecondsToChangeDirection;
	}
}
