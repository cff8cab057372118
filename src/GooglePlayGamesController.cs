/*
 * Connects the game to Google Play Games services. Awake activates the Play Games platform as the
 * active social platform and sets a default leaderboard, and other code then reaches the
 * controller through the static instance. SignIn authenticates the local user only when it is not
 * already authenticated, and asks StageController to save once the callback fires. The two show
 * methods call SignIn and then open the leaderboard or achievements UI. The two report methods
 * return at once when the user is not authenticated; otherwise they send a score, achievement
 * increments and unlocks, each with an empty callback.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class GooglePlayGamesController : MonoBehaviour
{
	
	/// <summary>
	/// Set in Awake, so it stays null until this component has woken; if there are several copies,
	/// the last one to wake wins.
	/// </summary>
	public static GooglePlayGamesController instance { get; private set; }
	
	void Awake()
	{
		instance = this;
		// Activate makes PlayGamesPlatform the value of Social.Active, which is what lets the
		// casts to PlayGamesPlatform below succeed.
		PlayGamesPlatform.Activate();
		
		PlayGamesPlatform.Instance.SetDefaultLeaderboardForUI("LEADERBOARD_ID");
	}
	
	public void SignIn()
	{
		if(Social.Active.localUser != null && Social.Active.localUser.authenticated){
			return;
		}
		
		// Authentication is asynchronous, so SignIn returns before this runs; the callback saves
		// whether success is true or false.
		Social.Active.Authenticate(Social.Active.localUser, (bool success) =>
		{
			StageController.instance.SaveGame(true);
		});
	}
	
	public void ShowLeaderboard()
	{
		SignIn();
		// SignIn does not wait for authentication to finish, so the UI is requested right away,
		// while sign-in may still be in progress.
		PlayGamesPlatform.Instance.ShowLeaderboardUI();
	}
	
	public void ShowAchievements()
	{
		SignIn();
		PlayGamesPlatform.Instance.ShowAchievementsUI();
	}
	
	
	public PlayGamesPlatform GetPlatform(){
		return ((PlayGamesPlatform)Social.Active);
	}
	
	//only called when a daily objective is completed
	public void ReportDailyObjectiveComplete(){
		// When the user is not signed in, the daily increments are dropped rather than queued.
		if(!Social.Active.localUser.authenticated){
			return;
		}
		((PlayGamesPlatform) Social.Active).IncrementAchievement("ACHIEVEMENT_ID_DAILY_OBJECTIVE_1", 1, 
		                                                          (bool success) => {

		});
		((PlayGamesPlatform) Social.Active).IncrementAchievement("ACHIEVEMENT_ID_DAILY_OBJECTIVE_2", 1, 
		                                                          (bool success) => {
			
		});
		((PlayGamesPlatform) Social.Active).IncrementAchievement("ACHIEVEMENT_ID_DAILY_OBJECTIVE_3", 1, 
		                                                          (bool success) => {
			
		});
	}

	/// <summary>
	/// Called with the score of one finished game; sends nothing at all unless the user is
	/// authenticated.
	/// </summary>
	public void ReportScoresAndAchievements(int score)
	{
		if(!Social.Active.localUser.authenticated){
			return;
		}
		
		//report score
		Social.Active.ReportScore(score, "LEADERBOARD_ID", (bool success) => {
			
		});
		
		//achievements
		((PlayGamesPlatform) Social.Active).IncrementAchievement("ACHIEVEMENT_ID_GAME_1", 1, 
		                                                                   (bool success) => {

		});
		((PlayGamesPlatform) Social.Active).IncrementAchievement("ACHIEVEMENT_ID_GAME_2", 1, 
		                                                                   (bool success) => {

		});
		((PlayGamesPlatform) Social.Active).IncrementAchievement("ACHIEVEMENT_ID_GAME_3", 1, 
		                                                                   (bool success) => {

		});
		((PlayGamesPlatform) Social.Active).IncrementAchievement("ACHIEVEMENT_ID_GAME_4", 1, 
		                                                                   (bool success) => {

		});
		
		// The thresholds are separate ifs rather than else-ifs, so a score of 60000 unlocks both
		// the 10,000 and the 50,000 achievements; progress 100.0 marks an achievement fully
		// unlocked.
		if(score >= 10000){
			//unlock achievement get 10,000 pts on 1 game.
			Social.ReportProgress("ACHIEVEMENT_ID_SCORE_10000", 100.0f, (bool success) => {
			});
		}
		
		
		if(score >= 50000){
			//unlock achievement get 50,000 pts on 1 game.
			Social.ReportProgress("ACHIEVEMENT_ID_SCORE_50000", 100.0f, (bool success) => {
			});
		}
		
		if(score >= 500000){
			//unlock achievement get 500,000 pts on 1 game.
			Social.ReportProgress("ACHIEVEMENT_ID_SCORE_500000", 100.0f, (bool success) => {
			});
		}
		
		//get 10,000,000 point total.. report achievement
		if(StageController.instance.TotalAccumulatedScore >= 10000000){
			//unlock achievement get 10,000,000 pts total accumulated score
			Social.ReportProgress("ACHIEVEMENT_ID_TOTAL_SCORE_10000000", 100.0f, (bool success) => {
			});
		}



	}
	
}
