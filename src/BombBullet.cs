/*
 * A bullet that explodes on a timer. ExplodeTime seconds after Start, it widens its sphere
 * collider, stops, spawns the explosion effect, hides its sprite and destroys itself after one
 * yield.
 */
using UnityEngine;
using System.Collections;

public class BombBullet : Bullet {

	public tk2dSprite sprite;
	public float ExplodeTime = 1.0f;
	
	protected override void Start(){
		base.Start();

		StartCoroutine("AutoDestroyThis");
	}
	
	public IEnumerator AutoDestroyThis(){
		yield return new WaitForSeconds(ExplodeTime);
		CancelInvoke("AutoDestroyThis");
		StartCoroutine("ExplodeThenDestroy");
	}

	public IEnumerator ExplodeThenDestroy(){
		// The cast throws if this object's collider is not a SphereCollider.
		SphereCollider sphereCollider = (SphereCollider)collider;
		sphereCollider.radius = 1.2f;
		
		thisRigidbody.velocity = new Vector3(0,0);
		
		if(explosionPS != null){
			Instantiate(explosionPS, thisTransform.position, Quaternion.identity);
		}
		
		if(sprite != null){
			sprite.renderer.enabled = false;
		}
		
		//Destroy this here
		yield return new WaitForSeconds(0);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Stops the fuse coroutine by name, which works because it was started by name, before the
	/// base class spawns its effect and destroys the object.
	/// </summary>
	public override void DestroyThis(){
		StopCoroutine("AutoDestroyThis");
		base.DestroyThis();
	}
}
