// Stand-in for the Play Games plugin's PlayGamesPlatform: the social platform the game activates;
// it hands every call on to the client from PlayGamesClientFactory.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        private readonly IPlayGamesClient client;
        private readonly LocalUser user;
        private string defaultLeaderboardId;

        private class LocalUser : ILocalUser
        {
            private readonly IPlayGamesClient client;

            public LocalUser(IPlayGamesClient client)
            {
                this.client = client;
            }

            public bool authenticated
            {
                get { return client.IsAuthenticated(); }
            }
        }

        private PlayGamesPlatform(IPlayGamesClient client)
        {
            this.client = client;
            user = new LocalUser(client);
        }

        // Null until Activate.
        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        public static PlayGamesPlatform Activate()
        {
            // A platform that is no longer the active one (the engine was reset) is replaced.
            if (instance == null || Social.Active != instance)
            {
                instance = new PlayGamesPlatform(PlayGamesClientFactory.GetPlatformPlayGamesClient());
            }
            Social.Active = instance;
            return instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            client.Authenticate(callback);
        }

        public bool IsAuthenticated()
        {
            return client.IsAuthenticated();
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            client.SubmitScore(board, score, callback);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            client.ReportProgress(achievementID, progress, callback);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            client.IncrementAchievement(achievementID, steps, callback);
        }

        public void SetDefaultLeaderboardForUI(string leaderboardId)
        {
            defaultLeaderboardId = leaderboardId;
        }

        public void ShowLeaderboardUI()
        {
            client.ShowLeaderboardUI(defaultLeaderboardId);
        }

        public void ShowAchievementsUI()
        {
            client.ShowAchievementsUI();
        }
    }
}
