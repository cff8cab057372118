using UnityEngine;

public class ATVEnemy : Enemy
{
    public float speed = 4f; //units per second
    public float loopTime = 3f; //seconds

    private bool moveLeft;
    private bool isDoingLoop = false;
    private bool hasDoneLoop = false;

    private float loopTimer = 0f;

    public bool isShootingATV = false;

    protected override void Start()
    {
        //Determine if the enemy is going to move left or right based on the initial x position
        if (transform.position.x < 0f)
            moveLeft = false;
        else
            moveLeft = true;

        if (isShootingATV)
        {
            StartFiring();
        }
        base.Start();
    }

    protected override void Update()
    {
        //If the enemy isn't doing a loop
        if (!isDoingLoop)
        {
            //Move left or right in a straight line
            if (moveLeft)
                thisRigidbody.velocity = speed * Vector3.left;
            else
                thisRigidbody.velocity = speed * Vector3.right;
			
            //if the enemy hasn't done its loop yet, check if its within the center of the screen
            if (!hasDoneLoop)
            {
                // The centre window is 0.6 units wide; at 4 units/s that is about 0.15 s, so a
                // long frame can jump past it and the loop never starts.
                if (transform.position.x > -0.3f)
                {
                    if (transform.position.x < 0.3f)
                    {
                        isDoingLoop = true;
                    }
                }
            }
        }

        //else - it is doing its loop
        else
        {
            loopTimer += Time.deltaTime;
            //if the loop is finished
            if (loopTimer >= loopTime)
            {
                //reset everything - set the flags and move as normal
                hasDoneLoop = true;
                isDoingLoop = false;
            }
            //else - do the loop by calculating a rotation
            else
            {
                //Rotate velocity Vector3 around z axis to do Loop
                float loopDegrees = (loopTimer / loopTime) * 360f;

                //rotate it
                Quaternion rot = Quaternion.AngleAxis(loopDegrees, moveLeft ? Vector3.forward : Vector3.back);
                Vector3 rotatedVelocity = rot * (moveLeft ? Vector3.left : Vector3.right);

                //set velocity to the direction
                thisRigidbody.velocity = (speed * rotatedVelocity.normalized);
            }
        }

        base.Update();
    }

    protected override void FireWeapon()
    {
        base.FireWeapon();
        // Each shot randomly shifts the next interval, so ATV fire is irregular; the interval can
        // drift over time.
        FiringInterval += Random.Range(-0.2f, 0.2f);
    }
}
