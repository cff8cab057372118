/*
 * Base projectile. Initialize places it at z -1 and sets a rigidbody velocity. It destroys itself
 * after AutoDestroyTime, when above y 9, or once the stage stops playing, and spawns explosionPS
 * if one is set.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

	protected Transform thisTransform;
	protected Rigidbody thisRigidbody;
	public bool isPlayers = false;
	public ParticleSystem explosionPS;
	
	public float Damage = 1;
	protected Vector2 TravelDirection = Vector2.zero;
	protected float TravelSpeed = 1;
    public float AutoDestroyTime = 10.0f; 

	/// <summary>
	/// Awake runs during Instantiate, so these are cached before a spawner can call Initialize.
	/// </summary>
	protected virtual void Awake(){
		thisTransform = gameObject.transform;
		thisRigidbody = gameObject.rigidbody;
	}
        
	protected virtual void Start(){
		Invoke("DestroyThis", AutoDestroyTime);
	}

	protected virtual void Update(){
		if(thisTransform.position.y > 9 || !StageController.instance.IsPlaying){
			DestroyThis();
		}
	}
	
	public virtual void Initialize(Vector3 initialPos, Vector2 direction, float speed){
		initialPos.z = -1.0f;
		thisTransform.position = initialPos;
		// Normalizing leaves speed as the only magnitude: direction (3,4) at speed 2 gives
		// velocity (1.2,1.6,0).
		TravelDirection = direction.normalized;
		TravelSpeed = speed;
		thisRigidbody.velocity = TravelDirection * TravelSpeed;
	}
	
	public virtual void DestroyThis(){
		CancelInvoke("DestroyThis");
		
		//flash
		if(explosionPS != null){
			Instantiate(explosionPS, thisTransform.position, Quaternion.identity);
		}
		
		//Destroy this here
		Destroy(gameObject);
	}

}
