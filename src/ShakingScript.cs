using UnityEngine;

/// <summary>
/// Moves this transform randomly around the position it had when Shake was called, then restores it
/// and removes itself.
/// </summary>
public class ShakingScript: MonoBehaviour {

	Transform shakeTransform;

	Vector3 shakeMagnitude;
	float shakePeriod;
	float shakeDuration;
	float shakeDelay;
	
	Vector3 originalPosition;
	
	bool shakeStarted = false;
	
	float timer;
	float periodTimer;
	
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update ()
	{
		if(shakeStarted){
			if(timer >0){
				timer -= Time.deltaTime;
				periodTimer += Time.deltaTime;
				
				
				// timer starts at duration + delay, so nothing moves until it drops below
				// duration.
				if(timer > shakeDuration){
					//still waiting out the delay
				}else if(periodTimer > shakePeriod){
					//shake!
					float randomX = UnityEngine.Random.Range(-1 * shakeMagnitude.x , shakeMagnitude.x);
					float randomY = UnityEngine.Random.Range(-1 * shakeMagnitude.y , shakeMagnitude.y);
					float randomZ = UnityEngine.Random.Range(-1 * shakeMagnitude.z , shakeMagnitude.z);

					Vector3 newCameraPos = originalPosition;
					newCameraPos.x += randomX;
					newCameraPos.y += randomY;
					newCameraPos.z += randomZ;
					shakeTransform.localPosition = newCameraPos;
					
					
					periodTimer = 0;
				}
				
				
					
				
			}else{
				EndShakeNow();
			}
		}
		
		
	}
	
	/* Arguments:
	 * iMagnitude - x, y, z in world coordinates. each determines how the camera position should 'shake'
	 * iPeriod - how far apart each shake should be
	 * iDuration - how long does it shake
	 * iDelay	- after how long should it start shaking
	 * */
	public void Shake(Vector3 iMagnitude, float iPeriod, float iDuration, float iDelay){
		shakeStarted = true;
		
		shakeTransform = this.transform;
		
		shakeMagnitude = iMagnitude;
		shakePeriod = iPeriod;
		shakeDuration = iDuration;
		shakeDelay = iDelay;
		
		// With delay 0.5 and duration 1, the shake runs from 0.5 s to 1.5 s.
		timer = iDuration + iDelay;
		
		// Calling Shake again while shaking stores the already-offset position as the new rest
		// position.
		originalPosition = shakeTransform.localPosition;
		
		
		if(shakePeriod <= 0){
			// A period of zero or less becomes about one frame at 60 fps.
			shakePeriod = 0.0167f;
		}
	}
	
	public void EndShakeNow(){
		if(shakeTransform != null){
			timer=0;
			shakeTransform.localPosition = originalPosition;
			// Destroys this component, so each shake needs a newly added ShakingScript; does
			// nothing if Shake was never called.
			Destroy(this);
		}
		
	}
}
