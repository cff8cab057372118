/*
 * Wires the tk2dButton on the same GameObject so that a press opens the Google Play Games
 * achievements screen.
 */
using UnityEngine;

public class AchievementsButtonScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		gameObject.GetComponent<tk2dButton>().
			ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(AchievementHandler);
	}
	
	private void AchievementHandler(tk2dButton pressed){
		GooglePlayGamesController.instance.ShowAchievements();
	}
}
