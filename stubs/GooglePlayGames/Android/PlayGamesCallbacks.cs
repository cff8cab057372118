// Stand-in helper for the Play Games plugin: runs queued service callbacks on a later frame, from
// the Update of a component on its own "PlayGamesCallbacks" object (made on first use).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.Android
{
    internal class PlayGamesCallbacks : MonoBehaviour
    {
        private static readonly Queue<Action> pending = new Queue<Action>();
        private static PlayGamesCallbacks runner;

        internal static void Later(Action action)
        {
            if (runner == null)
            {
                // A new runner means a new scene: what the old one left pending is dropped.
                pending.Clear();
                runner = new GameObject("PlayGamesCallbacks").AddComponent<PlayGamesCallbacks>();
            }
            pending.Enqueue(action);
        }

        // Callbacks queued while these run wait for the next frame.
        private void Update()
        {
            for (int n = pending.Count; n > 0; n--)
            {
                pending.Dequeue()();
            }
        }
    }
}
