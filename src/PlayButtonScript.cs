/*
 * Handles a press of this object's tk2dButton by hiding the end-game UI and then showing the
 * restart UI, through the UI singleton.
 */
using UnityEngine;

public class PlayButtonScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		gameObject.GetComponent<tk2dButton>().
			ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(PlayHandler);
	}
	
	private void PlayHandler(tk2dButton pressed){
        UI.instance.HideEndGameUI();
        UI.instance.ShowRestartUI();
	}
}
