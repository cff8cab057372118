using UnityEngine;
using System.Collections;

//ZigZagMotorcycle.cs is currently the only enemy that goes diagonal. 
public class ZigZagMotorcycle : Enemy
{
    public float MoveSpeed = 20f;

    float SecondsToChangeDirection = 0.5f;
    public float XBound = 3f;
    float origX;

    /// <summary>
    /// Direction 4 across by 1 down, normalized then scaled to MoveSpeed, so the bike goes mostly
    /// sideways.
    /// </summary>
    Vector3 targetVelocity = new Vector3(4,-1,0);
    //an extra vector is created if on the other side of the screen, with a flipped x axis
    Vector3 OPPOSITE_ZAG_ADJUSTMENT = new Vector3(-1, 1, 0);

    bool adjusted = true;

    public bool CanShoot;

    protected override void Start()
    {
        base.Start();
        targetVelocity.Normalize();
        targetVelocity *= MoveSpeed;
        origX = thisTransform.position.x;
        // Bikes spawned at or right of centre start moving left.
        if (origX >= 0)
            targetVelocity = Vector3.Scale(targetVelocity, OPPOSITE_ZAG_ADJUSTMENT);
    }

    protected override void Update()
    {
        base.Update();

        //when the motorcycle reaches one if its bounds (a variable), it adjusts its direction
        if (Mathf.Abs(thisTransform.position.x - origX) >= XBound)
        {
            // The flag flips the x direction only once per bound crossing, not every frame while
            // outside it.
            if (!adjusted)
            {
                // Only x is flipped; the downward part of the motion stays.
                targetVelocity = Vector3.Scale(targetVelocity, OPPOSITE_ZAG_ADJUSTMENT);
                adjusted = true;
            }
        }

        else
        {
            adjusted = false;
        }

        thisRigidbody.velocity = Vector3.Lerp(thisRigidbody.velocity, targetVelocity, (1.0f / SecondsToChangeDirection) * Time.deltaTime);
    }

    protected override IEnumerator ActionSequence()
    {
        yield return new WaitForSeconds(0f);
        if (CanShoot)
        {
            StartFiring();
        }
    }
}
