/*
 * Adds side-to-side easing between xMin and xMax, measured from the starting x, while the
 * StayAndShoot enemy is in place.
 */
using UnityEngine;

//StrafeAndShoot.cs moves right and left, based on the distance from the initial x position
public class StrafeAndShoot : StayAndShoot
{
    float origX;
    public float xMin = -4f;
    public float xMax = +4f;
    public float StrafeSpeed = 5f;
    public float SecondsToChangeDirection = 0.3f;

    Vector3 targetVelocity = Vector3.zero;

    protected override void Start()
    {
        base.Start();
        targetVelocity = Vector3.right * StrafeSpeed;
        origX = thisTransform.position.x;
    }

    protected override void Update()
    {
        base.Update();
        // afterShootWaitTimer stays under 900 until the exit sets it to 1000, so strafing covers
        // firing and waiting.
        if (isStaying && afterShootWaitTimer < 900)
        {
            if (thisTransform.position.x - origX < xMin)
            {
                targetVelocity = Vector3.right * StrafeSpeed;
            }

            else if (thisTransform.position.x - origX > xMax)
            {
                targetVelocity = Vector3.right * -1 * StrafeSpeed;
            }

            // At SecondsToChangeDirection 0.3 and 60 frames per second each frame closes about
            // 5.6% of the gap; this also replaces the slow downward drift.
            thisRigidbody.velocity = Vector3.Lerp(thisRigidbody.velocity, targetVelocity, (1.0f / SecondsToChangeDirection) * Time.deltaTime);
        }
    }
}
