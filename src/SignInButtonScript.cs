/*
 * Gives one button two jobs: if the player is already authenticated, a press shows the
 * leaderboard; otherwise it starts sign-in.
 */
using UnityEngine;

public class SignInButtonScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
        gameObject.GetComponent<tk2dButton>().
			ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(SignInHandler);
	}
	
	private void SignInHandler(tk2dButton pressed){
		if(GooglePlayGamesController.instance.GetPlatform().IsAuthenticated()){
			GooglePlayGamesController.instance.ShowLeaderboard();
		}else{
			GooglePlayGamesController.instance.SignIn();
		}
	}
}
