/*
 * Drives one enemy vehicle from spawn to removal. Awake caches the child sprite transforms and
 * derives the enemy type from the object name. Start registers the enemy with the stage and
 * schedules its timers, and Update then runs timed firing, body tilt, gun aiming and a vertical
 * shake each frame. Player bullets lower HP through DamageThis, which either flashes the sprites
 * or hands off to DestroyByPlayer for score, kill reporting and upgrade drops. Every removal path
 * ends in DestroyThis, which cancels the pending self-destruct and can unregister the enemy from
 * the stage controller.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Enemy : MonoBehaviour {
    // Combat related constants
    protected const int AIM_CHANCE_MEAN_LEVEL = 12; // difficulty around this level matches enemy aim settings
    /// <summary>
    /// Scales AimChance linearly with the distance from the mean level, so at level 17 the
    /// multiplier is 1 + 5 * 0.2 = 2 and at level 7 it is 0.
    /// </summary>
    protected const float AIM_CHANCE_MULTIPLIER_LEVEL_ADJUSTMENT = 0.2f; // each level above the mean would enhance / reduce aim chance by this amount
    /// <summary>
    /// Used as the z angle, scaled by the x velocity clamped to [-1, 1], so the tilt ranges from
    /// -10 to +10 degrees.
    /// </summary>
    protected const float TURN_MAX_DEGREE = -10f; // maximal degree this can turn

    // Animation related constants
    protected const float ON_HIT_FRAME_TIME = 0.15f;
    /// <summary>
    /// Appended to the current sprite name to look up the hit-flash variant, and stripped again to
    /// restore the normal frame.
    /// </summary>
    protected const string ON_HIT_SPRITE_SUFFIX = "_OnHit";
    protected const float DRIVE_SHAKE_MAGNITUDE = 1f;
    /// <summary>
    /// Seconds between reversals of the shake; at a magnitude of 1 unit per second, each full swing
    /// moves the sprites 0.05 units.
    /// </summary>
    protected const float DRIVE_SHAKE_INTERVAL = 0.05f;

    // Parameters
    public float MaxHP = 1f;
	public int ScorePerHit = 0; // score recieved per hit
	public int ScoreOnDestroy = 10; // score recieved when destroyed
    public float KillScore = 1f; // the value of killing this enemy, for determining upgrade drop rates
	
    /// <summary>
    /// Stays None unless Awake finds a known keyword in the object name; the value is reported to
    /// the stage controller when the player kills this enemy.
    /// </summary>
    protected EnemyType enemyType = EnemyType.None;

    // HP
	private float currentHP;

    // Combat
	public GameObject BulletPrefab;
	public Transform MuzzleTransform;
    public float FiringInterval = 1f; // time between shots
	public float BulletSpeed = 4f;
	public Vector2 FiringDirection = new Vector2(0,-1); // direction
	public bool AimAtPlayer = false;
	public float AimChance = 0.5f; // chance of the enemy trying to aim towards player
	/// <summary>
	/// Counts down only while firing is active; at zero a shot is fired and the countdown is
	/// reloaded with FiringInterval.
	/// </summary>
	private float firingCD = 0f; // current time left until next shot

	public ParticleSystem explosionPS;

    // Sounds
    public AudioClip driveSound;
    public AudioClip hurtSound;
    public AudioClip destroySound;
    public AudioClip fireSound;

    // Cached references
    protected Transform thisTransform;
    protected Rigidbody thisRigidbody;
    protected Transform carSpriteTransform;
    protected Transform gunSpriteTransform;
    protected Transform riderSpriteTransform;

    // For motorcycle
    protected bool CanTurn = true; // whether the entire bike can turn

    // For tank
    protected bool CanAimGun = true; // whether can aim towards player

    /// <summary>
    /// Guards OnHitAnimate, so a hit during a running flash does not start a second coroutine.
    /// </summary>
    protected bool isAnimating = false;
    private bool isDestroyedByPlayer = false;
    protected bool OnHitAnimation = true; // if on hit would cause animation
    /// <summary>
    /// Filled in Awake with whichever child sprites exist; the hit flash swaps each of them.
    /// </summary>
    protected List<tk2dSprite> spritesToAnimate = new List<tk2dSprite>();

    // Drive shake animation
    protected bool DriveShakeAnimation = true;
    /// <summary>
    /// Seconds left before the shake reverses; the adjustment below is the shake speed in units per
    /// second, and its sign flips at each reversal.
    /// </summary>
    protected float DriveShakeTimer;
    protected float DriveShakeAdjustment;

    /// <summary>
    /// Seconds after Start at which the enemy removes itself without scoring, unless it is
    /// destroyed earlier.
    /// </summary>
    public float AutoDestroyTime = 15f; // time it lasts before self-destruct
	// Use this for initialization
	protected virtual void Awake() {
        thisTransform = gameObject.transform;
        thisRigidbody = gameObject.rigidbody;

        // Obtain references to child sprites
        carSpriteTransform = thisTransform.Find("CarSprite");
        // Without a car sprite the body tilt in Update is turned off, because the tilt writes to
        // this transform.
        if (carSpriteTransform == null) {
            CanTurn = false;
        } else {
            tk2dSprite carSpriteRenderer = carSpriteTransform.GetComponent<tk2dSprite>();
            if (carSpriteRenderer != null) {
                spritesToAnimate.Add(carSpriteRenderer);
            }
        }
        gunSpriteTransform = thisTransform.Find("GunSprite");
        // Without a gun sprite, gun aiming in Update is turned off for the same reason.
        if (gunSpriteTransform == null) {
            CanAimGun = false;
        } else {
            tk2dSprite gunSpriteRenderer = gunSpriteTransform.GetComponent<tk2dSprite>();
            if (gunSpriteRenderer != null) {
                spritesToAnimate.Add(gunSpriteRenderer);
            }
        }
        riderSpriteTransform = thisTransform.Find("RiderSprite");
        if (riderSpriteTransform != null) {
            tk2dSprite riderSpriteRenderer = riderSpriteTransform.GetComponent<tk2dSprite>();
            if (riderSpriteRenderer != null) {
                spritesToAnimate.Add(riderSpriteRenderer);
            }
        }

        if (DriveShakeAnimation) {
            // Starting at half an interval makes the first swing half length, so the sprites
            // oscillate around their start: up 0.025, down 0.05 to -0.025, then back up 0.05.
            DriveShakeTimer = DRIVE_SHAKE_INTERVAL / 2f;
            DriveShakeAdjustment = DRIVE_SHAKE_MAGNITUDE;
        }

        string enemyName = gameObject.name;
        // The keywords are checked in this order, so a name that contains several of them takes
        // the first match; "Roller" objects count as trucks.
        if (enemyName.Contains("Motorcycle")) {
            enemyType = EnemyType.Motorcycle;
        } else if (enemyName.Contains("Tank")) {
            enemyType = EnemyType.Tank;
        } else if (enemyName.Contains("Car")) {
            enemyType = EnemyType.Car;
        } else if (enemyName.Contains("ATV")) {
            enemyType = EnemyType.ATV;
        } else if (enemyName.Contains("Roller")) {
            enemyType = EnemyType.Truck;
        }

        if (enemyType == EnemyType.None) {
            Debug.LogWarning("Cannot determine enemy type in code of object: " + name);
        }
	}

    protected virtual void Start() {
        // This registration is paired with UnregisterEnemy in DestroyThis.
        StageController.instance.RegisterEnemy(this);
        StartCoroutine("ActionSequence");
        // Runs after 0.01 seconds, so values assigned to MaxHP, AimChance or AimAtPlayer before
        // then are the ones used to fill HP and roll aiming.
        Invoke("DelayedParamSetting", 0.01f);
        Invoke("AutoDestroy", AutoDestroyTime);
		SoundController.instance.PlaySound(driveSound, gameObject, 0.1f, true);
    }

    //贴图车转向，炮管转向
	protected virtual void Update () {
		// handle continuous firing
		if (isFiring) {
			firingCD -= Time.deltaTime;
			// StartFiring leaves the countdown at zero, so the first shot comes on the next frame
			// and later shots follow every FiringInterval seconds.
			if (firingCD <= 0) {
				FireWeapon();
                firingCD = FiringInterval;
			}
		}

        if (CanTurn) {
            // turn according to rigidbody s horizontal movement
            float moveXVel = thisRigidbody.velocity.x;
            // Clamps the x velocity to [-1, 1]; for example, a velocity of 0.5 gives a tilt of -10
            // * 0.5 = -5 degrees, and any speed above 1 gives the full -10.
            moveXVel = Mathf.Min(1f, moveXVel);
            moveXVel = Mathf.Max(-1f, moveXVel);
            carSpriteTransform.rotation = Quaternion.Euler(0, 0, TURN_MAX_DEGREE * moveXVel);
        }
        if (CanAimGun && AimAtPlayer) {
            // aim towards player
            Quaternion gunRotation = Quaternion.LookRotation(thisTransform.position - Character.instance.transform.position, new Vector3(0, 0, -1));
            // LookRotation points along the player-to-enemy offset with -Z as up; clearing x and y
            // keeps only the z and w parts, so the gun sprite turns in the 2D plane.
            gunRotation.x = 0;
            gunRotation.y = 0;
            gunSpriteTransform.rotation = gunRotation;
        }
        
        if (DriveShakeAnimation) {
            // 顿顿顿
            float shakeMoveYAmount = DriveShakeAdjustment * Time.deltaTime;
            DriveShakeTimer -= Time.deltaTime;

            // All present child sprites move by the same offset each frame, which keeps car, gun
            // and rider aligned.
            Vector3 v;
            if (carSpriteTransform != null) {
                v = carSpriteTransform.localPosition;
                v.y += shakeMoveYAmount;
                carSpriteTransform.localPosition = v;
            }
            if (gunSpriteTransform != null) {
                v = gunSpriteTransform.localPosition;
                v.y += shakeMoveYAmount;
                gunSpriteTransform.localPosition = v;
            }
            if (riderSpriteTransform != null) {
                v = riderSpriteTransform.localPosition;
                v.y += shakeMoveYAmount;
                riderSpriteTransform.localPosition = v;
            }

            // At each reversal the timer is reset to the full interval, so after the initial half
            // swing each swing lasts 0.05 seconds.
            if (DriveShakeTimer <= 0f) {
                DriveShakeTimer = DRIVE_SHAKE_INTERVAL;
                DriveShakeAdjustment *= -1f;
            }
        }
    }
	
    /// <summary>
    /// The base sequence only waits zero seconds and then ends; Start launches it by name, so an
    /// override runs as the enemy's behavior coroutine.
    /// </summary>
    protected virtual IEnumerator ActionSequence() {
        yield return new WaitForSeconds(0);
    }
    
    private void DelayedParamSetting() {
        currentHP = MaxHP;
        // An enemy already set to aim keeps aiming; the roll can only turn aiming on.
        if (!AimAtPlayer) {
            // Example: AimChance 0.5 at level 14 gives 0.5 * (1 + 2 * 0.2) = 0.7; any result above
            // 1 always aims and any result at or below 0 never does.
            float modifiedAimChance = AimChance * (1 + (StageController.instance.Level - AIM_CHANCE_MEAN_LEVEL) * AIM_CHANCE_MULTIPLIER_LEVEL_ADJUSTMENT);
            if (UnityEngine.Random.value < modifiedAimChance) {
                AimAtPlayer = true;
            }
        }
    }

	protected virtual void FireWeapon() {
		Bullet bullet = (Instantiate(BulletPrefab) as GameObject).GetComponent<Bullet>();
        Vector2 theFiringDirection = FiringDirection;
		if (AimAtPlayer) { // Reset firing dircetion
			// Aimed shots use the raw offset from this enemy to the player, and the conversion to
			// Vector2 keeps only its x and y.
			theFiringDirection = Character.instance.transform.position - thisTransform.position;
		}
        bullet.Initialize(MuzzleTransform.position, theFiringDirection, BulletSpeed);

        SoundController.instance.PlaySound(fireSound, gameObject, 0.15f, false);
	}

	protected virtual void OnTriggerEnter(Collider iCollider) {
		// Each player bullet deals 1 damage and is then destroyed.
		if (iCollider.gameObject.tag == "PlayerBullet") {
			DamageThis(1);
			Destroy(iCollider.gameObject);
		}
	}

	public void StartFiring() {
		isFiring = true;
		// Resetting the countdown to zero makes the next Update fire at once instead of waiting
		// out a leftover interval.
		firingCD = 0;
	}

	public void StopFiring() {
		isFiring = false;
	}

    public virtual void DamageThis(float damage) {
        currentHP -= damage;
        // A lethal hit pays only ScoreOnDestroy, through DestroyByPlayer; ScorePerHit is paid only
        // for hits that leave HP above zero. With MaxHP 3, hits one and two earn ScorePerHit and
        // the third destroys the enemy.
        if (currentHP <= 0) {
            DestroyByPlayer();
        } else {
            if (ScorePerHit > 0) {
                StageController.instance.IncreaseScore(ScorePerHit);
            }
            // If a flash is already running, the new hit still costs HP but shows no extra flash.
            if (OnHitAnimation && !isAnimating) {
                isAnimating = true;
                StartCoroutine("OnHitAnimate");
            }
        }
    }

    protected virtual IEnumerator OnHitAnimate() {
        string originalSpriteName = string.Empty;
        SoundController.instance.PlaySound(hurtSound, gameObject, 0.3f, false);

        // Assumes the sprites have both the normal version and the onhit version (normal name + ON_HIT_SPRITE_SUFFIX)
        foreach (tk2dSprite sprite in spritesToAnimate) {
            originalSpriteName = sprite.GetCurrentSpriteDef().name;
            string onHitSpriteName = originalSpriteName + ON_HIT_SPRITE_SUFFIX;
            // A sprite is swapped only when its suffixed name resolves to an id other than 0;
            // other sprites keep their normal frame.
            if (sprite.GetSpriteIdByName(onHitSpriteName) != 0) {
                sprite.SetSprite(onHitSpriteName);
            }
        }
        yield return new WaitForSeconds(ON_HIT_FRAME_TIME);

        foreach (tk2dSprite sprite in spritesToAnimate) {
            originalSpriteName = sprite.GetCurrentSpriteDef().name;
            // Restores by name: "Tank_OnHit" has length 10 and the suffix has length 6, so index 4
            // matches "_OnHit" and SetSprite gets "Tank". Names that don't end in the suffix are
            // left as they are.
            int onHitSpriteSuffixIndex = originalSpriteName.Length - ON_HIT_SPRITE_SUFFIX.Length;
            if (onHitSpriteSuffixIndex > 0 && originalSpriteName.Substring(onHitSpriteSuffixIndex).Equals(ON_HIT_SPRITE_SUFFIX)) {
                sprite.SetSprite(originalSpriteName.Remove(onHitSpriteSuffixIndex));
            }
        }
        // The second wait keeps isAnimating set for another 0.15 seconds, so a flash can start at
        // most once every 0.3 seconds.
        yield return new WaitForSeconds(ON_HIT_FRAME_TIME);

        isAnimating = false;
    }

    public virtual void DestroyByPlayer() {
        // A second hit in the frame of the kill comes before the deferred destroy; it must not
        // score or count the kill again.
        if (isDestroyedByPlayer) return;
        isDestroyedByPlayer = true;
        if (explosionPS != null) {
            Instantiate(explosionPS, transform.position, Quaternion.identity);
        }

        SoundController.instance.PlaySound(destroySound, transform.position, 0.2f, false);

        StageController.instance.IncreaseScore(ScoreOnDestroy, true);
        StageController.instance.ReportKill(enemyType);
        // KillScore is passed with the death position to decide the upgrade drop.
        UpgradeController.instance.TryDropUpgrade(thisTransform.position, KillScore);

        // The default argument unregisters the enemy from the stage before the object is
        // destroyed.
        DestroyThis();
    }

    protected void AutoDestroy() {
        // Reached only from the Invoke that Start schedules after AutoDestroyTime; it skips the
        // score, the kill report and the drop.
        DestroyThis(true);
    }

    public virtual void DestroyThis(bool unregister = true) {
		// Cancels the pending self-destruct so it cannot fire again on an object already queued
		// for destruction.
		CancelInvoke("AutoDestroy");
		if (unregister) {
			StageController.instance.UnregisterEnemy(this);
		}
        Destroy(gameObject);
    }
    /// <summary>
    /// Set only by StartFiring and StopFiring; Update reads it to run the firing countdown.
    /// </summary>
    public bool isFiring { get; private set; }

	public bool IsOnScreen() {
		// The bounds are exclusive world coordinates: x strictly between -6 and 6 and y strictly
		// between -11 and 11, so a point exactly on an edge counts as off screen.
		return gameObject.transform.position.y < 11 && gameObject.transform.position.y > -11 && gameObject.transform.position.x > -6 && gameObject.transform.position.x < 6;
	}
}
