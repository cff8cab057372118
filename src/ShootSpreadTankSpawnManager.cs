/*
 * Stay-and-shoot group that also copies its side spread count and spread angle onto each child's
 * ShootSpreadTank.
 */
using UnityEngine;

public class ShootSpreadTankSpawnManager : StayAndShootSpawnManager
{
	public int SideSpread = 0;
	public float SpreadAngle = 30f;

	override protected void InitializeParam(Transform child)
	{
		base.InitializeParam(child);

		var spreadTank = child.GetComponent<ShootSpreadTank>();
		spreadTank.SideSpread = SideSpread;
		spreadTank.SpreadAngle = SpreadAngle;
	}
}
