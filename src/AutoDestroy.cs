/*
 * Destroys its own GameObject destroyAfter seconds after Start, using a coroutine started by name.
 */
using UnityEngine;
using System.Collections;

public class AutoDestroy : MonoBehaviour {

	public float destroyAfter = 0;

	// Use this for initialization
	void Start () {
		StartCoroutine("DestroyMe");
	}
	
	IEnumerator DestroyMe(){
		yield return new WaitForSeconds(destroyAfter);
		Destroy(gameObject);
	}
}
