using UnityEngine;


/// <summary>
/// Keeps the overlay in step with the mute flag, even when the flag is changed somewhere else.
/// </summary>
public class MuteButtonScript : MonoBehaviour {

	bool lastMuteState;
	public GameObject muteOverlay;
	
	void Start () {
		gameObject.GetComponent<tk2dButton>().ButtonPressedEvent += this.MuteHandler;
		// lastMuteState starts as false, so the overlay begins hidden and Update shows it on the
		// first frame if effects are already muted.
		muteOverlay.SetActive(lastMuteState);
	}
	
	void Update(){
		if(SoundController.instance.EffectsMuted != lastMuteState){
			muteOverlay.SetActive(SoundController.instance.EffectsMuted);
			lastMuteState = SoundController.instance.EffectsMuted;
			
		}
	}
		
	/*message handler for all tk2d events that are sent to the GameObject this script is attached to*/
	void MuteHandler (tk2dButton pressed){
		if(SoundController.instance.EffectsMuted){
			SoundController.instance.EnableEffects();
		}else{
			SoundController.instance.MuteEffects();
		}
		// Saves right away so the mute choice is kept between sessions.
		StageController.instance.SaveGame(true);
	}
	 
}
