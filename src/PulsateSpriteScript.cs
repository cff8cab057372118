/*
 * Pulses its GameObject's scale forever with GHTool.ScaleTo. Each burst scales up to SCALE_UP over
 * DUR_UP and back to SCALE_ORIGINAL over DUR_DOWN, OSCIL times, then pauses for WAIT_NEXT_OSCIL
 * before starting again. Start launches the loop, and StartPulsateIcon restarts it.
 */
using UnityEngine;
using System.Collections;

public class PulsateSpriteScript : MonoBehaviour {
	
	public Vector3 SCALE_UP 	 = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 SCALE_ORIGINAL 	 = new Vector3(1.0f, 1.0f, 1.0f);
	public float DUR_UP 	 = 0.2f;
	public float DUR_DOWN 	 = 0.06f;
	public float DUR_ORIGINAL 	 = 0.01f;
	
	public float WAIT_NEXT_OSCIL			= 0.4f; //in seconds
	
	public int OSCIL = 2; //number of time it oscilates
	
	// Use this for initialization
	void Start () {
		StartPulsateIcon();
	}
	
	public void StartPulsateIcon(){
		// Stopping by string name only affects coroutines that were started by name, so both calls
		// use the same string; stopping first keeps two loops from running at once.
		StopCoroutine("PulsateIconHelper");
		StartCoroutine("PulsateIconHelper");
	}
	
	private void StopPulsateIcon(){
		StopCoroutine("PulsateIconHelper");
	}
	
	IEnumerator PulsateIconHelper(){
		//repeat scale up down for 2 times.
		while(true){
			int count = 0;
			// With OSCIL at 0 or below, no scaling happens and the loop only waits.
			while(count < OSCIL){
				GHTool.ScaleTo(gameObject, SCALE_UP, DUR_UP);
				GHTool.ScaleTo(gameObject, SCALE_UP, DUR_UP);
				GHTool.ScaleTo(gameObject, SCALE_UP, DUR_UP);
				// Each wait is slightly longer than its tween so that one tween ends before the
				// next begins; with the defaults, one oscillation takes 0.205+0.065+0.015 = 0.285
				// s, so two take 0.57 s, and with the 0.4 s pause a full cycle is about 0.97 s.
				yield return new WaitForSeconds(DUR_UP + 0.005f);
				GHTool.ScaleTo(gameObject, SCALE_ORIGINAL, DUR_DOWN);
				GHTool.ScaleTo(gameObject, SCALE_ORIGINAL, DUR_DOWN);
				GHTool.ScaleTo(gameObject, SCALE_ORIGINAL, DUR_DOWN);
				yield return new WaitForSeconds(DUR_DOWN + 0.005f);
				yield return new WaitForSeconds(DUR_ORIGINAL + 0.005f);
				count++;
			}
			yield return new WaitForSeconds(WAIT_NEXT_OSCIL);
		}
	}
}
