/*
 * Wires the tk2dButton on the same GameObject so that a press opens the Google Play Games
 * leaderboard.
 */
using UnityEngine;

public class LeaderboardButtonScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		gameObject.GetComponent<tk2dButton>().
			ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(LeaderboardHandler);
	}

	private void LeaderboardHandler(tk2dButton pressed){
		GooglePlayGamesController.instance.ShowLeaderboard();
	}
}
