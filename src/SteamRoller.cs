using UnityEngine;
using System.Collections;

//SteamRoller.cs drives down the screen, speeding up or slowing down depending on whether it has been hit
//It sets a delay when it is hit so that a one shot hit isn't longer than each hit
public class SteamRoller : Enemy
{
    public float MoveSpeedNormal = 3f;
    public float MoveSpeedOnHit = 1f;
    bool delayed = false;
    public float OnHitDelay = 0.5f;
    float onHitDelayTimer = 0f;
    Vector2 MoveDirection = new Vector2(0f, -1f);

    protected override void Update()
    {
        base.Update();
        if (delayed)
        {
            onHitDelayTimer -= Time.deltaTime;
            if (onHitDelayTimer <= 0)
            {
                delayed = false;
                thisRigidbody.velocity = MoveDirection * MoveSpeedNormal;
            }
        }
    }

    protected override IEnumerator ActionSequence()
    {
        thisRigidbody.velocity = MoveDirection * MoveSpeedNormal;
        // Only sets the starting speed; speed changes after that are handled in Update and
        // DamageThis.
        yield return new WaitForSeconds(0);
    }

    public override void DamageThis(float damage)
    {
        base.DamageThis(damage);
        // Each hit restarts the full delay, so steady fire keeps the roller at the slow speed.
        thisRigidbody.velocity = MoveDirection * MoveSpeedOnHit;
        delayed = true;
        onHitDelayTimer = OnHitDelay;
    }
}
