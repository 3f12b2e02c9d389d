// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): sign-in always succeeds, best scores kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;
        private readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static PlayGamesPlatform Activate()
        {
            Engine.Print("PlayGames: Activate");
            return Instance;
        }

        /// <summary>
        /// Sign-in always succeeds here, and the callback is called at once. The real platform
        /// signs in through Google Play, and that can fail.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            Engine.Print("PlayGames: Authenticate -> signed in");
            if (callback != null)
            {
                callback(true);
            }
        }

        /// <summary>Keeps the highest score reported per board.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            // This stub never calls the callback. The real ReportScore reports success or failure
            // through it.
            long best;
            bool known = bestScores.TryGetValue(board, out best);
            if (!known || score > best)
            {
                bestScores[board] = score;
            }
            Engine.Print("PlayGames: ReportScore " + score + " to " + board + " (best " + bestScores[board] + ")");
        }

        public void ReportProgress(string id, double progress, Action<bool> callback)
        {
            Engine.Print("PlayGames: ReportProgress " + id + " " + progress.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void ShowLeaderboardUI(string board)
        {
            long best;
            string text = bestScores.TryGetValue(board, out best) ? best.ToString() : "no score";
            Engine.Print("PlayGames: ShowLeaderboardUI " + board + " best " + text);
        }
    }
}
