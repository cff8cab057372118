using UnityEngine;
using System.Collections;

public class BombTruck : Enemy
{
    public float MoveTime = 1.0f;
    public float ShootTime = 4.1f;
    public float AfterShootWait = 2.0f;
    public float MoveSpeedNormal = 5f;
    public float MoveSpeedWhileShooting = 0.7f;
	
    public Vector2 MoveDirection = new Vector2(0f, -1f);
   
    /// <summary>
    /// Runs once; after the final step the truck keeps backing out at normal speed until removed.
    /// </summary>
    protected override IEnumerator ActionSequence()
    {
        //Start moving in direction at normal speed
        thisRigidbody.velocity = MoveDirection * MoveSpeedNormal;
        yield return new WaitForSeconds(MoveTime);
        // Firing starts when the move phase ends, not at a set screen position.
        StartFiring();

        //slow down and wait while firing
        thisRigidbody.velocity = MoveDirection * MoveSpeedWhileShooting;
        yield return new WaitForSeconds(ShootTime);
        
        //Stop firing and wait
        StopFiring();
        yield return new WaitForSeconds(AfterShootWait);

        //Reverse direction
        thisRigidbody.velocity = MoveDirection * -MoveSpeedNormal;
    }
}
