// Stand-in for the Play Games plugin's AndroidClient: signs in a fixed local player and keeps
// best scores and achievement steps/progress in memory. While not signed in, reports call back
// false and keep nothing.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.Android
{
    public class AndroidClient : IPlayGamesClient
    {
        private const string PlayerName = "Local Player";
        private const string PlayerId = "local-player-1";

        private bool signedIn;
        private readonly SortedDictionary<string, long> bestScores = new SortedDictionary<string, long>(StringComparer.Ordinal);
        private readonly SortedDictionary<string, int> steps = new SortedDictionary<string, int>(StringComparer.Ordinal);
        private readonly SortedDictionary<string, double> progress = new SortedDictionary<string, double>(StringComparer.Ordinal);

        // Signs in on a later frame, then calls back true.
        public void Authenticate(Action<bool> callback)
        {
            PlayGamesCallbacks.Later(() =>
            {
                if (!signedIn)
                {
                    signedIn = true;
                    Debug.Log("PlayGames: signed in as " + PlayerName + " (" + PlayerId + ")");
                }
                if (callback != null)
                {
                    // Always calls back true; the plugin's real sign-in can fail or be cancelled
                    // by the player, and then it calls back false.
                    callback(true);
                }
            });
        }

        public bool IsAuthenticated()
        {
            return signedIn;
        }

        public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
        {
            bool ok = signedIn && leaderboardId != null;
            long best;
            if (ok && (!bestScores.TryGetValue(leaderboardId, out best) || score > best))
            {
                bestScores[leaderboardId] = score;
            }
            Reply(callback, ok);
        }

        public void ReportProgress(string achievementId, double percent, Action<bool> callback)
        {
            bool ok = signedIn && achievementId != null;
            double old;
            if (ok && (!progress.TryGetValue(achievementId, out old) || percent > old))
            {
                progress[achievementId] = percent;
            }
            Reply(callback, ok);
        }

        public void IncrementAchievement(string achievementId, int count, Action<bool> callback)
        {
            bool ok = signedIn && achievementId != null;
            int old;
            if (ok)
            {
                steps.TryGetValue(achievementId, out old);
                steps[achievementId] = old + count;
            }
            Reply(callback, ok);
        }

        // A null id lists every leaderboard.
        public void ShowLeaderboardUI(string leaderboardId)
        {
            // Only writes the best scores kept here to the log; the plugin's client opens the Play
            // Games leaderboard screen instead.
            Debug.Log("PlayGames: leaderboard UI for " + (leaderboardId ?? "all leaderboards") + (signedIn ? "" : ": not signed in"));
            foreach (KeyValuePair<string, long> entry in bestScores)
            {
                if (leaderboardId == null || entry.Key == leaderboardId)
                {
                    Debug.Log("PlayGames:   " + entry.Key + ": best " + entry.Value + " by " + PlayerName);
                }
            }
        }

        public void ShowAchievementsUI()
        {
            // Only writes the kept steps and percentages to the log; the plugin's client opens the
            // Play Games achievements screen.
            Debug.Log("PlayGames: achievements UI" + (signedIn ? "" : ": not signed in"));
            foreach (KeyValuePair<string, int> entry in steps)
            {
                Debug.Log("PlayGames:   " + entry.Key + ": " + entry.Value + " steps");
            }
            foreach (KeyValuePair<string, double> entry in progress)
            {
                Debug.Log("PlayGames:   " + entry.Key + ": " + entry.Value + "%");
            }
        }

        private static void Reply(Action<bool> callback, bool ok)
        {
            if (callback != null)
            {
                PlayGamesCallbacks.Later(() => callback(ok));
            }
        }
    }
}
