/*
 * Drives an enemy down the screen until it reaches StayAtY, then nearly stops and fires for
 * StayAndShootTime seconds, waits AfterShootWaitTime, and finally leaves upward at MoveUpSpeed.
 * Two flags track the phase: isStaying marks arrival and isFinished marks that firing has ended.
 */
using UnityEngine;

public class StayAndShoot : Enemy
{
    protected bool isStaying = false;
    protected bool isFinished = false;

    protected float stayAndShootTimer = 0;
    protected float afterShootWaitTimer = 0;

    public float MoveDownSpeed = 5f;
    public float MoveUpSpeed = 3f;
    public float StayAtY = 5.5f;
    public float StayAndShootTime = 5f;
    public float AfterShootWaitTime = 2f;

    protected override void Start()
    {
        base.Start();
        thisRigidbody.velocity = Vector3.up * -1f * MoveDownSpeed;
    }

    protected override void Update()
    {
        base.Update();

        //checks for Y below set nums and stays/shoots if none
        if (!isFinished)
        {
            if (!isStaying)
            {
                if (thisTransform.position.y <= StayAtY)
                {
                    // Keeps one hundredth of the downward speed, so with MoveDownSpeed 5 it creeps
                    // at 0.05 units per second.
                    thisRigidbody.velocity = Vector3.up * -.01f * MoveDownSpeed;
                    stayAndShootTimer = StayAndShootTime;
                    isStaying = true;
                    StartFiring();
                }
            }
            else
            {
                stayAndShootTimer -= Time.deltaTime;
                if (stayAndShootTimer <= 0)
                {
                    StopFiring();
                    afterShootWaitTimer = AfterShootWaitTime;
                    isFinished = true;
                }
            }
        }

        else
        {
            afterShootWaitTimer -= Time.deltaTime;
            if (afterShootWaitTimer <= 0)
            {
                thisRigidbody.velocity = Vector3.up * MoveUpSpeed;
                // 1000 keeps this branch from running again and marks that the exit has started;
                // StrafeAndShoot stops strafing once this timer is 900 or more.
                afterShootWaitTimer = 1000;
            }
        }
    }
}
