using UnityEngine;
using System.Collections;


public class DriveStraightCar : Enemy
{
    public float MoveTime = 1.8f;
    public float ShootTime = 4.6f;
    public float AfterShootWait = 1.0f;
    public float MoveSpeedNormal = 5f;
    public float MoveSpeedWhileShooting = 0.7f;
	
    public Vector2 MoveDirection = new Vector2(0f, -1f);
   
    protected override IEnumerator ActionSequence()
    {
        //Start moving in direction at normal speed
        thisRigidbody.velocity = MoveDirection * MoveSpeedNormal;
        yield return new WaitForSeconds(MoveTime);
        StartFiring();

        //slow down and wait while firing
        thisRigidbody.velocity = MoveDirection * MoveSpeedWhileShooting;
        // The car keeps creeping at the slow speed for all of ShootTime.
        yield return new WaitForSeconds(ShootTime);
        
        //Continue to move in direction at normal speed
        StopFiring();
        // After firing it holds the slow speed for AfterShootWait before speeding up again.
        yield return new WaitForSeconds(AfterShootWait);
        thisRigidbody.velocity = MoveDirection * MoveSpeedNormal;
    }
}
