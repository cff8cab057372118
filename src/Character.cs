/*
 * Drives the player character: touch input sets a target point, and Update moves the character
 * toward it, fires weapons on timers and lets upgrades wear off, but only while the state is
 * Simulating. Trigger collisions with pickups raise one of four upgrade levels, capped at
 * MaxUpgradeLevel. Each raise resets that upgrade's countdown and swaps the visible gun sprites
 * through short coroutine animations. Enemy bullets or enemies take the shield if there is one;
 * otherwise they start the Dying state, which spins the character sideways off-screen, then marks
 * it Dead and stops the stage. The upgrade levels index three four-entry arrays, so every level
 * must stay within 0..3.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Character : MonoBehaviour
{
		#region Upgrades
		
		/// <summary>
		/// Caps all four upgrade levels. UpgradeStayTime, frequencyBonus and missileBonus each hold
		/// exactly MaxUpgradeLevel + 1 entries, so raising this cap means growing those arrays too.
		/// </summary>
		public const int MaxUpgradeLevel = 3;
		
		/// <summary>
		/// Levels range from 0 to MaxUpgradeLevel. At 0, spread and homing do not fire, and forward
		/// and frequency use their base behaviour.
		/// </summary>
		private int forwardUpgradeLevel = 0;
		private int frequencyUpgradeLevel = 0;
		private int spreadUpgradeLevel = 0;
		private int homingUpgradeLevel = 0;
		/// <summary>
		/// Seconds an upgrade stays at a level before dropping one step, indexed by the level.
		/// Higher levels last shorter: a pickup straight to level 3 gives 3.5 s, then 7.5 s at
		/// level 2 and 15 s at level 1, for 26 s in all. Entry 0 is never counted down, because
		/// timers only tick while the level is above 0.
		/// </summary>
		private float[] UpgradeStayTime = new float[]{0, 15f, 7.5f, 3.5f};
		
		/// <summary>
		/// Countdown for the current level of each upgrade. Only CheckUpgradeTimers decrements
		/// these, and only while the matching level is above 0.
		/// </summary>
		private float forwardUpgradeTimer = 0;
		private float frequencyUpgradeTimer = 0;
		private float spreadUpgradeTimer = 0;
		private float homingUpgradeTimer = 0;
		
		#endregion 
		
		#region Weapons

		
		/// <summary>
		/// Muzzle sets for FireForward, chosen by forwardUpgradeLevel; group 0 is used at level 0.
		/// Each transform in the chosen list spawns one bullet per shot.
		/// </summary>
		public List<Transform> forwardGroup0;
		public List<Transform> forwardGroup1;
		public List<Transform> forwardGroup2;
		public List<Transform> forwardGroup3;
		
		/// <summary>
		/// Base forward interval and its live countdown. The countdown starts at 0.5, so the first
		/// shot comes half a second of Simulating time after the round starts.
		/// </summary>
		private float nextForwardShotTime = 0.5f;
		private float nextForwardShotTimer = 0.5f; 
		/// <summary>
		/// Spread muzzle sets for levels 1 to 3. There is no level-0 set because spread only fires
		/// above level 0.
		/// </summary>
		public List<Transform> spreadGroup1;
		public List<Transform> spreadGroup2;
		public List<Transform> spreadGroup3;
		/// <summary>
		/// The spread interval stays fixed at 0.5 s; the frequency upgrade does not shorten it.
		/// </summary>
		private float nextSpreadShotTime = 0.5f;
		private float nextSpreadShotTimer = 0.5f; 
		public Transform homingTransform1;
		public Transform homingTransform2;
		
		/// <summary>
		/// Toggles between 0 and 1 so homing shots alternate muzzles. 0 selects homingTransform1
		/// and flags the shot as left.
		/// </summary>
		private int whichHomingMuzzle;
		
		/// <summary>
		/// Base homing interval in seconds, scaled by missileBonus at each shot.
		/// </summary>
		private float nextHomingShotTime = 1f;
		private float nextHomingShotTimer = 1f; 
		
		/// <summary>
		/// Interval multipliers. frequencyBonus scales the forward interval: level 0 gives 0.5 s
		/// and level 3 gives 0.4 × 0.5 = 0.2 s. missileBonus scales the homing interval to 1 s,
		/// 0.75 s and 0.5 s at levels 1, 2 and 3; its entry 0 is never reached because FireHoming
		/// returns early at level 0.
		/// </summary>
		private float[] frequencyBonus = new float[] {1f, 0.8f, 0.6f, 0.4f};
		private float[] missileBonus = new float[] {1f, 1f, 0.75f, 0.5f};
		
		public GameObject forwardBulletPrefab;
		public GameObject spreadBulletPrefab;
		public GameObject homingBulletPrefab;
		
		#endregion
		
		#region Shield Properties
		
		/// <summary>
		/// The shield absorbs exactly one hit. AddShield sets it, and RemoveShield clears it on any
		/// absorbed hit, however many shield pickups came before.
		/// </summary>
		private bool hasShield = false;
		public bool HasShield
		{
			get { return hasShield; }	
		}
		public GameObject shieldSpriteGO;
		
		#endregion
	
    /// <summary>
    /// While a touch is held, speed ramps up by acceleration per second until it reaches
    /// maxVelocity; releasing the touch drops it to 0. At 25 units/s², full speed of 15 is reached
    /// after 0.6 s.
    /// </summary>
    private float maxVelocity = 15f;
		private float velocity = 0f;
		private float acceleration = 25f;
		public ParticleSystem deathPS;
		
    /// <summary>
    /// While Dying, the character slides 4 units/s along x in the sign of deathDirection, until |x|
    /// reaches deathXBound.
    /// </summary>
    private readonly Vector3 deathMovement = new Vector3(4f, 0, 0f);
		private float deathXBound = 5.6f;
		private float deathDirection = 1f;
    
		private bool isMovingToPosition = false;
		private Vector3 positionToMoveTo = Vector3.zero;
    
    /// <summary>
    /// Captured in Awake. Reset restores it, and its z is reused when the character snaps onto the
    /// target so that depth never changes.
    /// </summary>
    private Vector3 startPosition;
    
    /// <summary>
    /// The touch target's x is clamped to ±horizontalBound; y is not clamped.
    /// </summary>
    private float horizontalBound = 4.5f;

    /// <summary>
    /// Assigned in Awake. If several Characters exist, the last one to wake overwrites it.
    /// </summary>
    public static Character instance { get; private set; }

    private Camera mainCamera;
    
    /// <summary>
    /// Moves WaitingToStart → Simulating (StartRound) → Dying (PlayDeath) → Dead (Update and
    /// KillCharacter). Reset does not change it.
    /// </summary>
    public CharacterState characterState { get; private set; }
		
		private Vector3 spawnPos;

    /// <summary>
    /// RemoveShield here hides the shield sprite at load. Its null check on SoundController matters
    /// because Unity does not guarantee that other objects' Awake has already run.
    /// </summary>
    void Awake()
    {
	      instance = this;
	      
	      startPosition = transform.position;
				mainCamera = Camera.main;
				characterState = CharacterState.WaitingToStart;
				
				RemoveShield();
    }
    
    public tk2dSprite characterSprite;
    public tk2dSprite carSprite;
    
		/// <summary>
		/// Sprite ids looked up by name in Start and reused by SetCharacterSprite.
		/// </summary>
		int normalID;
		int leftID;
		int rightID;
		int powerUpID;
    
    /// <summary>
    /// Hides every upgrade gun sprite. forwardGun0 is left as placed in the scene, and the car
    /// sprite is set from StageController's last customization.
    /// </summary>
    void Start()
    {
			normalID = characterSprite.GetSpriteIdByName("CharacterNormal");
			leftID = characterSprite.GetSpriteIdByName("CharacterLeft");
			rightID = characterSprite.GetSpriteIdByName("CharacterRight");
			powerUpID = characterSprite.GetSpriteIdByName("CharacterPowerup");
			
			SetCharacterSprite(normalID);
			
			spreadGunL1.gameObject.SetActive(false);
			spreadGunR1.gameObject.SetActive(false);
			spreadGunL2.gameObject.SetActive(false);
			spreadGunR2.gameObject.SetActive(false);
			spreadGunL3.gameObject.SetActive(false);
			spreadGunR3.gameObject.SetActive(false);

			forwardGun1.gameObject.SetActive(false);
			forwardGun2.gameObject.SetActive(false);
			forwardGun3.gameObject.SetActive(false);
			
			homingGunL1.gameObject.SetActive(false);
			homingGunR1.gameObject.SetActive(false);			
			homingGunL2.gameObject.SetActive(false);
			homingGunR2.gameObject.SetActive(false);
			homingGunL3.gameObject.SetActive(false);
			homingGunR3.gameObject.SetActive(false);	
			
			SetSprite(StageController.instance.lastSelectedCustomization);
    }
    
    /// <summary>
    /// Converts the touch to world space, aims 2 units above it and clamps x. For example, a touch
    /// at world x = 6 targets x = 4.5. Setting isMovingToPosition here is what lets Update start
    /// moving.
    /// </summary>
    public void TouchBegan(int iTouchIndex, Vector3 iCurrentPos)
    {
	      Vector3 touchWorldPos = mainCamera.ScreenToWorldPoint(iCurrentPos);
				positionToMoveTo = touchWorldPos + 2f * Vector3.up;
				isMovingToPosition = true;
				
				if(positionToMoveTo.x > horizontalBound)
				{
					positionToMoveTo.x = horizontalBound;
				}
				else if(positionToMoveTo.x < -horizontalBound)
				{
					positionToMoveTo.x = -horizontalBound;
				}
    }
    
		/// <summary>
		/// Only updates the target point. Movement relies on TouchBegan having already set
		/// isMovingToPosition.
		/// </summary>
		public void TouchMoved(int iTouchIndex, Vector3 iBeganPos, Vector3 iCurrentPos)
		{
	      Vector3 touchWorldPos = mainCamera.ScreenToWorldPoint(iCurrentPos);
				positionToMoveTo = touchWorldPos + 2f * Vector3.up;

				if(positionToMoveTo.x > horizontalBound)
				{
					positionToMoveTo.x = horizontalBound;
				}
				else if(positionToMoveTo.x < -horizontalBound)
				{
					positionToMoveTo.x = -horizontalBound;
				}
		}
    
    /// <summary>
    /// Stops movement. Update zeroes velocity on the next Simulating frame, so the next touch
    /// accelerates from rest.
    /// </summary>
    public void TouchEnded(int iTouchIndex, Vector3 iBeganPos, Vector3 iEndedPos)
    {
				isMovingToPosition = false;
    }
    
    /// <summary>
    /// Customization 0 maps to "MainCar" and any other number n maps to "MainCar" followed by n,
    /// for example 2 → "MainCar2".
    /// </summary>
    public void SetSprite(int spriteNumber)
    {
	      if(spriteNumber == 0)
	      {
					carSprite.SetSprite(carSprite.GetSpriteIdByName("MainCar"));
	      }
	      else
	      {
					carSprite.SetSprite(carSprite.GetSpriteIdByName("MainCar" + spriteNumber));
	      }
    }
    
    /// <summary>
    /// Reports the pickup to StageController before applying it. Shield and nuke leave the weapon
    /// levels untouched. Every pickup type triggers the power-up pose and sound.
    /// </summary>
    private void AddUpgrade(UpgradeType upgradeType)
    {
	      StageController.instance.ReportUpgradePickup(upgradeType);
	      
	      switch(upgradeType)
	      {
		        case UpgradeType.forward:
		            IncreaseForwardUpgradeLevel();
		            break;
		        case UpgradeType.frequency:
		            IncreaseFrequencyUpgradeLevel();
		            break;
		        case UpgradeType.homing:
		            IncreaseHomingUpgradeLevel();
		            break;
		        case UpgradeType.spread:
		            IncreaseSpreadUpgradeLevel();
		            break;
		        case UpgradeType.shield:
		            AddShield();
		            break;
		        case UpgradeType.nuke:
			          StageController.instance.DoNuke();
			          break;
	      }
	      
	      SetCharacterSprite(powerUpID);
	      
	      SoundController.instance.PlaySound(colelctPowerUpSound, this.gameObject, 0.6f, false);
    }
    
		/// <summary>
		/// At the cap the level stays at 3, but the timer is still refreshed to UpgradeStayTime[3]
		/// = 3.5 s. The UI receives the new level and its duration.
		/// </summary>
		private void IncreaseForwardUpgradeLevel()
		{
				forwardUpgradeLevel++;
				if(forwardUpgradeLevel > MaxUpgradeLevel)
				{
						forwardUpgradeLevel = MaxUpgradeLevel;
				}
				forwardUpgradeTimer = UpgradeStayTime[forwardUpgradeLevel];
				
				UI.instance.ReportUpgradePickUp(UpgradeType.forward, forwardUpgradeLevel, UpgradeStayTime[forwardUpgradeLevel]);
			
				SetForwardGunSpriteLevel(forwardUpgradeLevel);
		}
		
		/// <summary>
		/// Frequency has no gun sprite; it only changes the forward interval through
		/// frequencyBonus.
		/// </summary>
		private void IncreaseFrequencyUpgradeLevel()
		{
				frequencyUpgradeLevel++;
				if(frequencyUpgradeLevel > MaxUpgradeLevel)
				{
						frequencyUpgradeLevel = MaxUpgradeLevel;
				}
				frequencyUpgradeTimer = UpgradeStayTime[frequencyUpgradeLevel];
				
				UI.instance.ReportUpgradePickUp(UpgradeType.frequency, frequencyUpgradeLevel, UpgradeStayTime[frequencyUpgradeLevel]);
		}
		
		/// <summary>
		/// The spread countdown is set to 0.25 s so the first volley comes soon after the pickup,
		/// whatever value it held before.
		/// </summary>
		private void IncreaseSpreadUpgradeLevel()
		{
				spreadUpgradeLevel++;
				if(spreadUpgradeLevel > MaxUpgradeLevel)
				{
						spreadUpgradeLevel = MaxUpgradeLevel;
				}
				spreadUpgradeTimer = UpgradeStayTime[spreadUpgradeLevel];
				
				nextSpreadShotTimer = 0.25f;
				
				UI.instance.ReportUpgradePickUp(UpgradeType.spread, spreadUpgradeLevel, UpgradeStayTime[spreadUpgradeLevel]);
			
				SetSpreadGunSpriteLevel(spreadUpgradeLevel);
		}
		
		/// <summary>
		/// As with spread, the homing countdown is shortened to 0.25 s so a missile follows the
		/// pickup quickly.
		/// </summary>
		private void IncreaseHomingUpgradeLevel()
		{
				homingUpgradeLevel++;
				if(homingUpgradeLevel > MaxUpgradeLevel)
				{
						homingUpgradeLevel = MaxUpgradeLevel;
				}
				homingUpgradeTimer = UpgradeStayTime[homingUpgradeLevel];
				
				nextHomingShotTimer = 0.25f;
				
				UI.instance.ReportUpgradePickUp(UpgradeType.homing, homingUpgradeLevel, UpgradeStayTime[homingUpgradeLevel]);
			
				SetHomingGunSpriteLevel(homingUpgradeLevel);
		}	
		
		/// <summary>
		/// Drops one step and grants the full stay time of the lower level, so upgrades wear off
		/// gradually rather than all at once. At level 0 the timer becomes 0 and stops being
		/// counted. No UI report is made on a decrease.
		/// </summary>
		private void DecreaseForwardUpgradeLevel()
		{
				forwardUpgradeLevel--;
				if(forwardUpgradeLevel < 0)
				{
						forwardUpgradeLevel = 0;
				}			
        forwardUpgradeTimer = UpgradeStayTime[forwardUpgradeLevel];
				
				SetForwardGunSpriteLevel(forwardUpgradeLevel);
		}
		
		private void DecreaseFrequencyUpgradeLevel()
		{
				frequencyUpgradeLevel--;
				if(frequencyUpgradeLevel < 0)
				{
						frequencyUpgradeLevel = 0;
				}			
        frequencyUpgradeTimer = UpgradeStayTime[frequencyUpgradeLevel];
		}
		
		private void DecreaseSpreadUpgradeLevel()
		{
				spreadUpgradeLevel--;
				if(spreadUpgradeLevel < 0)
				{
						spreadUpgradeLevel = 0;
				}			
        spreadUpgradeTimer = UpgradeStayTime[spreadUpgradeLevel];
			
				SetSpreadGunSpriteLevel(spreadUpgradeLevel);
		}
		
		private void DecreaseHomingUpgradeLevel()
		{
				homingUpgradeLevel--;
				if(homingUpgradeLevel < 0)
				{
						homingUpgradeLevel = 0;
				}			
        homingUpgradeTimer = UpgradeStayTime[homingUpgradeLevel];
			
				SetHomingGunSpriteLevel(homingUpgradeLevel);
		}
		
		/// <summary>
		/// A pickup while already shielded still leaves only one hit of protection.
		/// </summary>
		private void AddShield()
		{
				hasShield = true;
				shieldSpriteGO.SetActive(true);
				
				SoundController.instance.PlaySound(shieldUpSound, this.gameObject, 0.3f, false);

		}
		
		private void RemoveShield()
		{
				hasShield = false;
				shieldSpriteGO.SetActive(false);
        
        // The null check covers the call from Awake, which can run before SoundController exists.
        if(SoundController.instance != null) SoundController.instance.PlaySound(shieldDownSound, this.gameObject, 0.3f, false);
		}
    
    /// <summary>
    /// Only Simulating and Dying do work each frame; WaitingToStart and Dead leave the character
    /// idle.
    /// </summary>
    void Update()
    {
				if(characterState == CharacterState.Simulating)
				{
						if(isMovingToPosition)
						{
				        velocity += acceleration * Time.deltaTime;
				        if(velocity > maxVelocity)
				        {
					          velocity = maxVelocity;
				        }
				        
				        // Distance is measured in the XY plane only; z is zeroed so a depth
				        // difference from the touch point cannot keep the character from arriving.
				        Vector3 distanceToTarget = positionToMoveTo - transform.position;
					      distanceToTarget.z = 0f;
					      // Snaps onto the target when it lies within this frame's step, which
					      // prevents overshooting and jitter. Squares are compared to avoid a
					      // square root. At velocity 15 and a 0.02 s frame, the step is 0.3, so a
					      // target closer than 0.3 is snapped to.
					      if(distanceToTarget.sqrMagnitude <= velocity * velocity * Time.deltaTime * Time.deltaTime)
					      {
						        transform.position = new Vector3(positionToMoveTo.x, positionToMoveTo.y, startPosition.z);
					      }
					      else
					      {				        
						        // The direction's z is 0, so this never changes depth.
						        transform.position += Time.deltaTime * velocity * (distanceToTarget.normalized);
					      }
						    
					      // Leans toward the target using a ±0.3 dead zone on horizontal offset.
					      // During the pickup pose, SetCharacterSprite ignores these requests.
					      Vector3 inputDirection = distanceToTarget;
					      if(inputDirection.x < -0.3f)
					      {
		  	          SetCharacterSprite(leftID);
					      }
					      else if(inputDirection.x > 0.3f)
					      {
		  	          SetCharacterSprite(rightID);
					      }
					      else
					      {
		  	          SetCharacterSprite(normalID);	
					      }					
				    }
				    else
				    {
					      velocity = 0f;
				    }
				    
				    // Weapon and upgrade countdowns advance only while Simulating, so they freeze
				    // in every other state.
				    CheckWeaponTimers();
				    CheckUpgradeTimers();
				}
        else if(characterState == CharacterState.Dying)
        {
						// The rotation adds 10 degrees per frame, so the spin speed depends on
						// frame rate, while the slide is scaled by deltaTime.
						transform.position += Time.deltaTime *(deathDirection * deathMovement);
						transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z  + 10f);
						
			      if(transform.position.x <= -deathXBound || transform.position.x >= deathXBound)
			      {
				        // Leaving the Dying state here ensures KillCharacter runs only once, since
				        // the next frame no longer enters this branch.
				        characterState = CharacterState.Dead;
								KillCharacter();
			      }
				}
    }
    
    /// <summary>
    /// Forward fire is always active. The spread and homing countdowns only advance above level 0.
    /// A countdown that goes below zero is reset to the full interval rather than carrying the
    /// overshoot, so each weapon fires at most once per frame.
    /// </summary>
    private void CheckWeaponTimers()
    {
	      nextForwardShotTimer -= Time.deltaTime;
	      if(nextForwardShotTimer <= 0f)
	      {
		        FireForward();
	      }
	      
	      if(spreadUpgradeLevel > 0)
	      {
		        nextSpreadShotTimer -= Time.deltaTime;
		        if(nextSpreadShotTimer <= 0f)
		        {
			          FireSpread();
		        }
	      }
	      
	      if(homingUpgradeLevel > 0)
	      {
		        nextHomingShotTimer -= Time.deltaTime;
		        if(nextHomingShotTimer <= 0f)
		        {
			          FireHoming();
		        }
	      }	
    }
    
    /// <summary>
    /// Picks the muzzle set by forward level, falling back to group 0. Bullets travel straight up,
    /// whatever the muzzle's rotation. The next interval follows the frequency level: at frequency
    /// level 2 it is 0.6 × 0.5 = 0.3 s.
    /// </summary>
    private void FireForward()
    {
	      List<Transform> targetTransforms = forwardGroup0;
	      switch(forwardUpgradeLevel)
	      {
		        case 1:
		            targetTransforms = forwardGroup1;
		            break;
						case 2:
		            targetTransforms = forwardGroup2;
		            break;
						case 3:
		            targetTransforms = forwardGroup3;
		            break;
						default:
		            break;
		    }
		    
				foreach(Transform t in targetTransforms)
				{
						GameObject bulletGO = Instantiate(forwardBulletPrefab, t.position, t.rotation) as GameObject;
						Bullet b = bulletGO.GetComponent<Bullet>();
			      b.Initialize(bulletGO.transform.position, new Vector2(0, 1), 10);
				}
        
        SoundController.instance.PlaySound(forwardFireSound, this.gameObject, 0.15f, false);
			    
	      nextForwardShotTimer = frequencyBonus[frequencyUpgradeLevel] * nextForwardShotTime;
    }
    
    /// <summary>
    /// Level 1 falls through to the default and keeps spreadGroup1. Unlike forward shots, each
    /// bullet travels along its muzzle's rotated up vector, so tilted muzzles fan the volley out.
    /// </summary>
    private void FireSpread()
    {
	      if(spreadUpgradeLevel < 1)
	      {
		        return;
	      }
	      
	      List<Transform> targetTransforms = spreadGroup1;
	      switch(spreadUpgradeLevel)
	      {
		        case 2:
		            targetTransforms = spreadGroup2;
		            break;
						case 3:
		            targetTransforms = spreadGroup3;
		            break;
						default:
		            break;
		    }
		    
				foreach(Transform t in targetTransforms)
				{
						GameObject bulletGO = Instantiate(spreadBulletPrefab, t.position, t.rotation) as GameObject;
						Bullet b = bulletGO.GetComponent<Bullet>();
						
						Vector3 rotatedPath = t.rotation * Vector3.up;
			      b.Initialize(bulletGO.transform.position, new Vector2(rotatedPath.x, rotatedPath.y), 10);
				}
			    
        SoundController.instance.PlaySound(spreadFireSound, this.gameObject, 0.15f, false);
			
	      nextSpreadShotTimer = nextSpreadShotTime;
    }
    
    private void FireHoming()
    {
	      if(homingUpgradeLevel < 1)
	      {
		        return;
	      }
				
				// isLeft is read before the toggle, so the muzzles go left, right, left and so on,
				// starting from homingTransform1.
				bool isLeft = (whichHomingMuzzle % 2) == 0;
				whichHomingMuzzle += 1;
				whichHomingMuzzle = whichHomingMuzzle % 2;
	      
	      Transform t = null;
	      if(isLeft)
	      {
		        t = homingTransform1;
	      }
	      else
	      {
		        t = homingTransform2;
	      }
	      
				GameObject bulletGO = Instantiate(homingBulletPrefab, t.position, t.rotation) as GameObject;
				HomingBullet b = bulletGO.GetComponent<HomingBullet>();
	      // The missile receives its muzzle's z angle as the starting heading, along with the
	      // left/right flag.
	      b.Initialize(bulletGO.transform.position, t.rotation.eulerAngles.z, 10f, isLeft);
			    
	      nextHomingShotTimer = missileBonus[homingUpgradeLevel] * nextHomingShotTime;
	      
	      SoundController.instance.PlaySound(homingFireSound, t.gameObject, 0.3f, false);
    }
    
    /// <summary>
    /// Each upgrade decays on its own timer. An expiry drops exactly one level and starts the lower
    /// level's full stay time.
    /// </summary>
    private void CheckUpgradeTimers()
    {
				if(spreadUpgradeLevel > 0)
				{
						spreadUpgradeTimer -= Time.deltaTime;
				    if(spreadUpgradeTimer <= 0f)
				    {
			          DecreaseSpreadUpgradeLevel();
				    }
				}
				
				if(forwardUpgradeLevel > 0)
				{
			      forwardUpgradeTimer -= Time.deltaTime;
	      		if(forwardUpgradeTimer <= 0f)
				    {
			          DecreaseForwardUpgradeLevel();
				    }
				}
				
				if(frequencyUpgradeLevel > 0)
				{
			      frequencyUpgradeTimer -= Time.deltaTime;
			      if(frequencyUpgradeTimer <= 0f)
				    {
			          DecreaseFrequencyUpgradeLevel();
				    }
				}
				
				if(homingUpgradeLevel > 0)
				{
			      homingUpgradeTimer -= Time.deltaTime;
			      if(homingUpgradeTimer <= 0f)
				    {
			          DecreaseHomingUpgradeLevel();
				    }
				}				
    }
    
    /// <summary>
    /// Collisions count only while Simulating, so hits during Dying or before the round starts are
    /// ignored. Bullets with isPlayers set are ignored.
    /// </summary>
    void OnTriggerEnter(Collider iCollider)
    {
	      if(characterState == CharacterState.Simulating)
	      {
					if(iCollider.gameObject.tag == "Bullet")
					{
			        Bullet b = iCollider.gameObject.GetComponent<Bullet>();
			        if(b.isPlayers == false)
			        {
				          if(hasShield)
				          {
					            RemoveShield();
					            b.DestroyThis();
				          }
				          else
				          {
					            PlayDeath();
					            b.DestroyThis();
				          }
			        }
				  }
		      else if(iCollider.gameObject.tag == "Enemy")
		      {
		          Enemy enemy = iCollider.gameObject.GetComponent<Enemy>();
		          // A shielded ram costs the shield but leaves the enemy alive. An unshielded ram
		          // destroys the enemy and starts the death sequence.
		          if(hasShield)
				      {
					        RemoveShield();
				      }
				      else
				      {
					        PlayDeath();
			  						enemy.DestroyThis(true);
				      }
		      }
		      else if(iCollider.gameObject.tag == "Upgrade")
		      {
		          // The pickup is applied before it is destroyed, so its upgradeType is read while
		          // the component still exists.
		          Upgrade upgrade = iCollider.gameObject.GetComponent<Upgrade>();
		          AddUpgrade(upgrade.upgradeType);
			        upgrade.DestroyThis(true);
		      }
    	}
    }
    
    /// <summary>
    /// The character tumbles away from the centre: x &gt; 0 goes right, and x ≤ 0, including
    /// exactly 0, goes left. The stage keeps running until Update reaches deathXBound.
    /// </summary>
    private void PlayDeath()
    {
	      if(transform.position.x > 0f)
	      {
		        deathDirection = 1f;
	      }
	      else
	      {
		        deathDirection = -1f;
	      }
	      
        SoundController.instance.PlaySound(dyeingSound, this.gameObject, 0.3f, false);
    
	      characterState = CharacterState.Dying;
    }
    
    /// <summary>
    /// The particle system is spawned at the character's position with z shifted by −6, and the
    /// stage is stopped last.
    /// </summary>
    private void KillCharacter()
    {
        characterState = CharacterState.Dead;
        
        if(deathPS != null)
        {		            
		        Vector3 PS_pos = this.transform.position;
			      PS_pos.z += -6;
            GameObject.Instantiate(deathPS, PS_pos,Quaternion.identity);
        }
        
        SoundController.instance.PlaySound(deathSound, this.gameObject, 0.3f, false);
        
				StageController.instance.Stop();
    }
    
    /// <summary>
    /// Hides every upgrade gun at once, with no animation, and brings forwardGun0 back at full
    /// scale, since leaving level 0 may have shrunk or hidden it. Levels, timers and the
    /// current*Level trackers return to 0 so later sprite transitions start from level 0.
    /// characterState, the shield and the shot countdowns are left as they are; StartRound sets the
    /// state.
    /// </summary>
    public void Reset()
    {
			UI.instance.ClearAllUpgradeIcon();
			
			spreadGunL1.gameObject.SetActive(false);
			spreadGunR1.gameObject.SetActive(false);
			spreadGunL2.gameObject.SetActive(false);
			spreadGunR2.gameObject.SetActive(false);
			spreadGunL3.gameObject.SetActive(false);
			spreadGunR3.gameObject.SetActive(false);
			
			forwardGun1.gameObject.SetActive(false);
			forwardGun2.gameObject.SetActive(false);
			forwardGun3.gameObject.SetActive(false);
			
			homingGunL1.gameObject.SetActive(false);
			homingGunR1.gameObject.SetActive(false);			
			homingGunL2.gameObject.SetActive(false);
			homingGunR2.gameObject.SetActive(false);
			homingGunL3.gameObject.SetActive(false);
			homingGunR3.gameObject.SetActive(false);
			
			forwardGun0.gameObject.SetActive(true);
			forwardGun0.scale = Vector3.one;
    
			forwardUpgradeLevel = 0;
			frequencyUpgradeLevel = 0;
			spreadUpgradeLevel = 0;
			homingUpgradeLevel = 0;
			forwardUpgradeTimer = 0;
			frequencyUpgradeTimer = 0;
			spreadUpgradeTimer = 0;
			homingUpgradeTimer = 0;
			
			currentSpreadLevel = 0;
			currentForwardLevel = 0;
			currentHomingLevel = 0;
			
			transform.eulerAngles = new Vector3(0f, 0f, 0f);
      transform.position = startPosition;
    }
    
    /// <summary>
    /// Switches to Simulating, which enables movement, firing and collisions in Update and
    /// OnTriggerEnter.
    /// </summary>
    public void StartRound()
    {
	      characterState = CharacterState.Simulating;
				
				SoundController.instance.PlaySound(startSound, this.gameObject, 0.3f, false);
    }
    
/// <summary>
/// Gun sprites toggled per upgrade level. Forward and homing guns are animated by tk2dSprite.scale,
/// and spread guns by local position.
/// </summary>
public tk2dSprite spreadGunL1;
public tk2dSprite spreadGunR1;
public tk2dSprite spreadGunL2;
public tk2dSprite spreadGunR2;
public tk2dSprite spreadGunL3;
public tk2dSprite spreadGunR3;
    
public tk2dSprite forwardGun0;
public tk2dSprite forwardGun1;
public tk2dSprite forwardGun2;
public tk2dSprite forwardGun3;
    
public tk2dSprite homingGunL1;
public tk2dSprite homingGunR1;
public tk2dSprite homingGunL2;
public tk2dSprite homingGunR2;
public tk2dSprite homingGunL3;
public tk2dSprite homingGunR3;    
    
    
    /// <summary>
    /// The power-up id sets isDoingPickup and starts the timed reset. While that flag is set, any
    /// other id is ignored, so the leaning poses from Update cannot replace the power-up pose.
    /// </summary>
    private void SetCharacterSprite(int spriteID)
    {
	      if(spriteID == powerUpID)
	      {
		        isDoingPickup = true;
		        characterSprite.SetSprite(spriteID);
		        StartCoroutine(DoPickupAnim());
	      }
	      
	      if(isDoingPickup == false)
	      {
		        characterSprite.SetSprite(spriteID);
	      }
    }
    
    /// <summary>
    /// After 0.5 s, clears the pickup flag and restores the normal pose; Update resumes leaning on
    /// the next frame.
    /// </summary>
    private IEnumerator DoPickupAnim()
    {
      yield return new WaitForSeconds(0.5f);
      
      isDoingPickup = false;
      SetCharacterSprite(normalID);
    }
    
    public AudioClip forwardFireSound;
    public AudioClip spreadFireSound;
    public AudioClip homingFireSound;
    public AudioClip startSound;
    public AudioClip dyeingSound;
    public AudioClip deathSound;
    public AudioClip shieldUpSound;
    public AudioClip shieldDownSound;
    public AudioClip colelctPowerUpSound;
    
    private bool isDoingPickup = false;
    
    
    /// <summary>
    /// The gun sprite level currently shown for each weapon, so each transition knows which
    /// neighbouring set to hide. Levels move by one step at a time, so only the adjacent sets are
    /// checked.
    /// </summary>
    private int currentSpreadLevel = 0;
    private int currentForwardLevel = 0;
    private int currentHomingLevel = 0;
    
    /// <summary>
    /// Shows the pair for the new level and hides the pair of the level it came from. Level 0 shows
    /// nothing, so going from 1 to 0 only hides the level-1 pair.
    /// </summary>
    private void SetSpreadGunSpriteLevel(int newLevel)
    {
        if(newLevel == 0)
        {
	          if(currentSpreadLevel == 1)
	          {
		            StartCoroutine(HideSpreadGuns(spreadGunL1, spreadGunR1));
	          }
		    }
        else if(newLevel == 1)
        {
	          StartCoroutine(ShowSpreadGuns(spreadGunL1, spreadGunR1));	          
	          
	          if(currentSpreadLevel == 2)
	          {
		            StartCoroutine(HideSpreadGuns(spreadGunL2, spreadGunR2));
	          }
	      }
        else if(newLevel == 2)
        {
	          StartCoroutine(ShowSpreadGuns(spreadGunL2, spreadGunR2));	          
	          
	          if(currentSpreadLevel == 1)
	          {
		            StartCoroutine(HideSpreadGuns(spreadGunL1, spreadGunR1));
	          }
		        else if(currentSpreadLevel == 3)
		        {
			          StartCoroutine(HideSpreadGuns(spreadGunL3, spreadGunR3));
		        }
	      }
        else if(newLevel == 3)
        {
	          StartCoroutine(ShowSpreadGuns(spreadGunL3, spreadGunR3));
	          
	          if(currentSpreadLevel == 2)
	          {
		            StartCoroutine(HideSpreadGuns(spreadGunL2, spreadGunR2));
	          }
	      }
		    
		    
		        
		    currentSpreadLevel = newLevel;
    }
    
    /// <summary>
    /// Slides the left gun from local x 0.5 and the right gun from −0.5 to 0 over 0.25 s; halfway,
    /// at 0.125 s, they sit at ±0.25. The final assignment snaps both to zero because the loop
    /// stops short of the exact end. The local startPosition hides the field of the same name.
    /// </summary>
    private IEnumerator ShowSpreadGuns(tk2dSprite gunL, tk2dSprite gunR)
    {
	      float showTime = 0.25f;
	      float showTimer = 0f;
	      
	      Vector3 startPosition = new Vector3(0.5f, 0f, 0f);
	      gunL.gameObject.SetActive(true);
	      gunR.gameObject.SetActive(true);
	      while(showTimer < showTime)
	      {
		        gunL.transform.localPosition = startPosition + (showTimer/showTime) * (-startPosition);
		        gunR.transform.localPosition = (-startPosition) + (showTimer/showTime) * (startPosition);
		        showTimer += Time.deltaTime;
		        yield return null;
	      }
	      
	      gunL.transform.localPosition = Vector3.zero;
	      gunR.transform.localPosition = Vector3.zero;
    }
    
    /// <summary>
    /// The reverse of the show animation: the guns slide from 0 out to ±0.5, then are deactivated.
    /// The show animation overwrites their position on its first frame.
    /// </summary>
    private IEnumerator HideSpreadGuns(tk2dSprite gunL, tk2dSprite gunR)
    {
	      float showTime = 0.25f;
	      float showTimer = 0f;
	      
	      Vector3 endPosition = new Vector3(0.5f, 0f, 0f);
	      while(showTimer < showTime)
	      {
		        gunL.transform.localPosition = (showTimer/showTime) * endPosition;
		        gunR.transform.localPosition = (showTimer/showTime) * (-endPosition);
		        showTimer += Time.deltaTime;
		        yield return null;
	      }
	      
	      gunL.gameObject.SetActive(false);
	      gunR.gameObject.SetActive(false);	      
    }
    
    /// <summary>
    /// forwardGun0 is visible only at level 0: going up to 1 hides it, and dropping back to 0 shows
    /// it again.
    /// </summary>
    private void SetForwardGunSpriteLevel(int newLevel)
    {
        if(newLevel == 0)
        {
	          StartCoroutine(ShowForwardGuns(forwardGun0));
	          
	          if(currentForwardLevel == 1)
	          {
		            StartCoroutine(HideForwardGuns(forwardGun1));
	          }
		    }
        else if(newLevel == 1)
        {
	          StartCoroutine(ShowForwardGuns(forwardGun1));
	          
	          if(currentForwardLevel == 2)
	          {
		            StartCoroutine(HideForwardGuns(forwardGun2));
	          }
	        
	          if(currentForwardLevel == 0)
	          {
		            StartCoroutine(HideForwardGuns(forwardGun0));
	          }
	      }
        else if(newLevel == 2)
        {
	          StartCoroutine(ShowForwardGuns(forwardGun2));
	          
	          if(currentForwardLevel == 1)
	          {
		            StartCoroutine(HideForwardGuns(forwardGun1));
	          }
	          else if(currentForwardLevel == 3)
	          {
		            StartCoroutine(HideForwardGuns(forwardGun3));
	          }
	      }
        else if(newLevel == 3)
        {
	          StartCoroutine(ShowForwardGuns(forwardGun3));
	          
	          if(currentForwardLevel == 2)
	          {
		            StartCoroutine(HideForwardGuns(forwardGun2));
	          }
	      }
		    
		        
		    currentForwardLevel = newLevel;
    }
    
    /// <summary>
    /// Grows the scale from 0 to 1 over 0.25 s; at 0.1 s it is 0.4. The last line sets exactly 1.
    /// </summary>
    private IEnumerator ShowForwardGuns(tk2dSprite gun)
    {
	      float showTime = 0.25f;
	      float showTimer = 0f;

	      gun.gameObject.SetActive(true);
	      while(showTimer < showTime)
	      {
		        gun.scale = (showTimer/showTime) * (Vector3.one);
		        showTimer += Time.deltaTime;
						yield return null;
	      }
	      gun.scale = Vector3.one;
    }
    
    /// <summary>
    /// Shrinks the scale from 1 toward 0, then deactivates the gun. The show animation restarts
    /// from scale 0, so the leftover scale does not matter.
    /// </summary>
    private IEnumerator HideForwardGuns(tk2dSprite gun)
    {
	      float showTime = 0.25f;
	      float showTimer = 0f;
	      
	      while(showTimer < showTime)
	      {
		        gun.scale = ((showTime - showTimer)/showTime) * (Vector3.one);
		        showTimer += Time.deltaTime;
						yield return null;
	      }
	      
	      gun.gameObject.SetActive(false);	      
    }
    
    /// <summary>
    /// Same transition rules as the spread guns, using the homing pairs and the scale animations.
    /// </summary>
    private void SetHomingGunSpriteLevel(int newLevel)
    {
        if(newLevel == 0)
        {
	          if(currentHomingLevel == 1)
	          {
		            StartCoroutine(HideHomingGuns(homingGunL1, homingGunR1));
	          }
		    }
        else if(newLevel == 1)
        {
	          StartCoroutine(ShowHomingGuns(homingGunL1, homingGunR1));	          
	          
	          if(currentHomingLevel == 2)
	          {
		            StartCoroutine(HideHomingGuns(homingGunL2, homingGunR2));
	          }
	      }
        else if(newLevel == 2)
        {
	          StartCoroutine(ShowHomingGuns(homingGunL2, homingGunR2));	          
	          
	          if(currentHomingLevel == 1)
	          {
		            StartCoroutine(HideHomingGuns(homingGunL1, homingGunR1));
	          }
		        else if(currentHomingLevel == 3)
		        {
			          StartCoroutine(HideHomingGuns(homingGunL3, homingGunR3));
		        }
	      }
        else if(newLevel == 3)
        {
	          StartCoroutine(ShowHomingGuns(homingGunL3, homingGunR3));
	          
	          if(currentHomingLevel == 2)
	          {
		            StartCoroutine(HideHomingGuns(homingGunL2, homingGunR2));
	          }
	      }
		    
		    
		        
		    currentHomingLevel = newLevel;
    }
    
    /// <summary>
    /// Grows both guns together from scale 0 to 1 over 0.25 s, ending exactly at 1.
    /// </summary>
    private IEnumerator ShowHomingGuns(tk2dSprite gunL, tk2dSprite gunR)
    {
	      float showTime = 0.25f;
	      float showTimer = 0f;

	      gunL.gameObject.SetActive(true);
	      gunR.gameObject.SetActive(true);
	      while(showTimer < showTime)
	      {
		        gunL.scale = (showTimer/showTime) * (Vector3.one);
		        gunR.scale = (showTimer/showTime) * (Vector3.one);
		        showTimer += Time.deltaTime;
						yield return null;
	      }
	      gunL.scale = Vector3.one;
	      gunR.scale = Vector3.one;
    }
    
    /// <summary>
    /// Shrinks both guns to near 0 over 0.25 s, then deactivates them.
    /// </summary>
    private IEnumerator HideHomingGuns(tk2dSprite gunL, tk2dSprite gunR)
    {
	      float showTime = 0.25f;
	      float showTimer = 0f;
	      
	      while(showTimer < showTime)
	      {
		        gunL.scale = ((showTime - showTimer)/showTime) * (Vector3.one);
		        gunR.scale = ((showTime - showTimer)/showTime) * (Vector3.one);
		        showTimer += Time.deltaTime;
						yield return null;
	      }
	      
	      gunL.gameObject.SetActive(false);
	      gunR.gameObject.SetActive(false);	      
    }
   
}
