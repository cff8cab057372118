using UnityEngine;

//ShootSpreadTank.cs shoots a group of bullets in a cone
public class ShootSpreadTank : StayAndShoot
{
	//Side spread is how many bullets are shot on each side of the aiming direction, and Spread Angle is the angle between the bullets
    public int SideSpread = 0;
    public float SpreadAngle = 30;

    protected override void FireWeapon()
    {
		//ShootSpreadTank can also shoot straight, which is when SideSpread is set to zero
        if (SideSpread > 0)
        {
            // Fires 2*SideSpread+1 bullets; SideSpread = 2 and SpreadAngle = 30 gives angles -60,
            // -30, 0, 30 and 60 around FiringDirection.
            for (int i = SideSpread * -1; i <= SideSpread; i++)
            {
                Bullet bullet = (Instantiate(BulletPrefab) as GameObject).GetComponent<Bullet>();
                Vector2 dir = Quaternion.Euler(0, 0, SpreadAngle * i) * FiringDirection;
                bullet.Initialize(MuzzleTransform.position, dir, BulletSpeed);
                // The sound plays once for each bullet in the volley.
                SoundController.instance.PlaySound(fireSound, gameObject, 0.3f, false);
            }
        }
        else
            base.FireWeapon();
    }
}
