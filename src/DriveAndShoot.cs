using UnityEngine;

//DriveAndShoot.cs is identical to StayAndShoot.cs, except it has a variable speed and has the option of aiming (similar to SpreadTank)
public class DriveAndShoot : Enemy
{
    protected bool isShooting = false;
    protected bool isFinished = false;

    public float TargetYWhenStopShooting;
    protected float shootTimer = 0;
    protected float afterShootWaitTimer = 0;

    public float MoveSpeedNormal = 5f;
    public float ShootAtY = 5.5f;
    protected float moveSpeedWhileShooting = 0.7f;
    public float ShootTime = 5f;
    public float AfterShootWaitTime = 2f;

    protected override void Start()
    {
        base.Start();
        thisRigidbody.velocity = Vector3.up * -1f * MoveSpeedNormal;
        // Sets the crawl speed so the car covers the distance from ShootAtY to
        // TargetYWhenStopShooting in exactly ShootTime; e.g. 5.5 to 3 over 5 s gives 0.5 units/s.
        moveSpeedWhileShooting = Mathf.Abs(TargetYWhenStopShooting - ShootAtY) / ShootTime;
    }

    protected override void Update()
    {
        base.Update();

        if (!isFinished)
        {
            //if the car hasn't fired yet, check if it's at it's shooting position
            if (!isShooting)
            {
                //if it is, stop, set timers, and start firing
                if (thisTransform.position.y <= ShootAtY)
                {
                    thisRigidbody.velocity = Vector3.up * -1f * moveSpeedWhileShooting;
                    shootTimer = ShootTime;
                    isShooting = true;
                    StartFiring();
                }
            }

            //if the car is firing
            else
            {
                shootTimer -= Time.deltaTime;
                //if it's done firing, stop firing, and set timers
                if (shootTimer <= 0)
                {
                    StopFiring();
                    afterShootWaitTimer = AfterShootWaitTime;
                    isFinished = true;
                }
            }
        }
        //If it was firing, then stopped
        else
        {
            afterShootWaitTimer -= Time.deltaTime;
            //if it's done waiting, then move again
            if (afterShootWaitTimer <= 0)
            {
                thisRigidbody.velocity = Vector3.up * -1f * MoveSpeedNormal;
                // Large value stops this block from setting velocity again on later frames.
                afterShootWaitTimer = 1000;
            }
        }

        //update aiming
        if (CanAimGun && !AimAtPlayer)
        {
			// The gun turns toward the side the player is on by mirroring the x of the firing
			// direction.
			Vector3 rotVector = FiringDirection * -1f;
			
			if(Character.instance.transform.position.x - thisTransform.position.x < 0)
				rotVector.x *= -1;
        	
			Quaternion look = Quaternion.LookRotation(rotVector, new Vector3(0, 0, -1));
            // Zeroing x and y keeps only the rotation about z, so the 2D sprite does not tilt out
            // of the plane.
            look.x = 0;
            look.y = 0;
            gunSpriteTransform.rotation = Quaternion.Lerp(gunSpriteTransform.rotation, look, Time.deltaTime * 10);
        }
    }

    protected override void FireWeapon()
    {
        Bullet bullet = (Instantiate(BulletPrefab) as GameObject).GetComponent<Bullet>();
        Vector2 dir = FiringDirection;
		
		// Fixed direction is mirrored so straight shots go toward the player's side.
		if(Character.instance.transform.position.x - thisTransform.position.x < 0)
			dir.x *= -1;
		
        if (AimAtPlayer)
        {
            // Aiming replaces the mirrored direction with the raw vector to the player;
            // Bullet.Initialize is given it unnormalized.
            dir = Character.instance.transform.position - thisTransform.position;
        }
        bullet.Initialize(MuzzleTransform.position, dir, BulletSpeed);
        SoundController.instance.PlaySound(fireSound, gameObject, 0.15f, false);
    }
}
