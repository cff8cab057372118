/*
 * Moves a bullet that homes in on an enemy and weaves when it has none. Initialize takes a target
 * from StageController and turns the start angle into a heading vector. While the target exists
 * and is on screen, Update turns the heading toward a point just above the enemy, moves along it,
 * and stores the resulting angle as the new base angle. Otherwise it weaves on a sine wave around
 * that base angle. Each frame the sprite is rotated to the current angle.
 */
using UnityEngine;

public class HomingBullet : Bullet {
	
	
	private GameObject enemyToAttack;
	private float rotationDegreesPerSecond = 180;
	
	private bool isOnRight = true;
	
	protected Vector3 heading = Vector3.up;
	
	
	private float direction;
	
	private float lifeTimer;
	
	private float originalDirection;
	

	public void Initialize(Vector3 initialPos, float direction, float speed, bool isOnRight){
		enemyToAttack = StageController.instance.GetAnEnemy();
		this.direction = direction;
		this.originalDirection = direction;
		// Angle 0 gives Vector3.up; 90 rotates counter-clockwise about z to (-1,0,0), pointing
		// left.
		this.heading = Quaternion.AngleAxis(direction, Vector3.forward) * Vector3.up;
		thisTransform.position = initialPos;
		
		this.TravelSpeed = speed;
		
		this.isOnRight = isOnRight;
	}
	
	protected override void Update(){
		
		if(enemyToAttack != null && enemyToAttack.GetComponent<Enemy>().IsOnScreen()){
			
			// Aims one unit above the enemy's position rather than at its pivot.
			Vector3 targetSeekDir = ((enemyToAttack.transform.position + Vector3.up) - transform.position);
			// Mathf.Deg2Rad converts degrees to radians, so the turn is capped at 180 degrees per
			// second; about 3 degrees in a 60 fps frame.
			Vector3 newHeading = Vector3.RotateTowards(heading, targetSeekDir, rotationDegreesPerSecond * Mathf.Deg2Rad * Time.deltaTime, 1000.0f);
			
			// This is simply newHeading; z is zeroed so the bullet stays in the 2D plane.
			Vector3 dir = (transform.position + newHeading - transform.position);
			dir.z = 0;
			transform.position += dir.normalized * TravelSpeed * Time.deltaTime;
		
			Quaternion lookRotation = Quaternion.LookRotation(dir, new Vector3(0,0,-1));
			lookRotation.x = 0;
			lookRotation.y = 0;
			direction = lookRotation.eulerAngles.z;
			// The base angle follows the homing angle, so if the target is lost, weaving resumes
			// around the last direction of travel.
			originalDirection = direction;
			heading = newHeading;
			
		}else{
			// lifeTimer advances only while weaving, so the sine phase carries on from where it
			// stopped.
			lifeTimer += Time.deltaTime;
			
			// Swings ±32 degrees with a period of 2π/7, about 0.9 s; e.g. at lifeTimer 0.224 s,
			// sin(1.57)≈1, giving -32 for a right-side bullet and +32 for a left-side one, so the
			// two sides mirror each other.
			direction = originalDirection + Mathf.Sin(lifeTimer * 7) * (isOnRight ? -32 : 32);
			Vector3 dir = Quaternion.AngleAxis(direction, Vector3.forward) * Vector3.up;
			
			transform.position += TravelSpeed * Time.deltaTime * dir.normalized;
		}
		
		
		
		transform.rotation = Quaternion.AngleAxis(direction, Vector3.forward);
	}
		
}
