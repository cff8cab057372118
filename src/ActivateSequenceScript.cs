/*
 * Spawns a timed group of enemies. Each configured prefab is created inactive as a child at its
 * local offset, then switched on after its own delay, but only if the stage is still playing at
 * that moment.
 */
using UnityEngine;
using System.Collections;

public class ActivateSequenceScript : MonoBehaviour {

	[System.Serializable]
	public class ActivateSequence{
		public GameObject EnemyPrefab;
		public float DelayActive;
		public Vector3 LocalPosition = Vector3.zero;
	}
	
	public ActivateSequence[] activateSequence;
	
	private GameObject[] toActivate;
	
	// Use this for initialization
	void Awake () {
		
		GameObject enemySpawn = null;
		
		foreach(ActivateSequence sequence in activateSequence){
			enemySpawn = Instantiate(sequence.EnemyPrefab, transform.position, Quaternion.identity) as GameObject;
			enemySpawn.SetActive(false);
			enemySpawn.transform.parent = transform;
			enemySpawn.transform.localPosition = sequence.LocalPosition;
			// Each entry gets its own coroutine, so all delays count from Awake in parallel:
			// delays of 1 and 3 show enemies at 1 s and 3 s, not at 1 s and 4 s.
			StartCoroutine(ActivateInSeconds(enemySpawn, sequence.DelayActive));
		}	
		
	}
	
	IEnumerator ActivateInSeconds(GameObject obj, float delay){
		yield return new WaitForSeconds(delay);
		// An enemy whose delay ends after play has stopped stays inactive under this object, and
		// nothing retries it.
		if(StageController.instance.IsPlaying){
			obj.SetActive(true);
		}
	}

}
