// Stand-in for the Play Games plugin's IPlayGamesClient: the sign-in service PlayGamesPlatform
// hands its work to. Callbacks run on a later frame, never inside the call.
using System;

namespace GooglePlayGames.BasicApi
{
    public interface IPlayGamesClient
    {
        void Authenticate(Action<bool> callback);
        bool IsAuthenticated();
        void SubmitScore(string leaderboardId, long score, Action<bool> callback);
        void ReportProgress(string achievementId, double progress, Action<bool> callback);
        void IncrementAchievement(string achievementId, int steps, Action<bool> callback);
        void ShowLeaderboardUI(string leaderboardId);
        void ShowAchievementsUI();
    }
}
