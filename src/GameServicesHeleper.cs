/*
 * Wraps Google Play Games sign-in, the best-score leaderboard, and the score and rounds
 * achievements behind static methods. HandleAction stores the sign-in result in socialLogged, and
 * leaderboard and achievement reports check Authenticated first, so before a successful sign-in
 * they return without contacting the service. Best score and games played are read from
 * SoomlaStart. They are compared with the thresholds held in two dictionaries and with the last
 * reported best score, then reported or unlocked as they qualify.
 */
using GooglePlayGames;
using System;
using System.Collections.Generic;
using UnityEngine;
public class GameServicesHeleper
{
	public static int authenticateTry;
	private static bool socialLogged;
	public static bool authTry;
	/// <summary>
	/// Best score already sent to the leaderboard in this process; starts at 0.
	/// </summary>
	private static int score;
	private const string BEST_SCORE_LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	/// <summary>
	/// Keyed by threshold and filled in ascending order, which the check loops depend on because
	/// they stop at the first threshold not reached.
	/// </summary>
	private static Dictionary<int, string> scoreAchievements;
	private static Dictionary<int, string> roundsAchievements;
	private const string SCORE_25_ACHIEVEMENT_ID = "zen_25_points_id";
	private const string SCORE_50_ACHIEVEMENT_ID = "zen_50_points_id";
	private const string SCORE_100_ACHIEVEMENT_ID = "zen_100_points_id";
	private const string SCORE_250_ACHIEVEMENT_ID = "zen_250_points_id";
	private const string SCORE_500_ACHIEVEMENT_ID = "zen_500_points_id";
	private const string SCORE_1000_ACHIEVEMENT_ID = "zen_1000_points_id";
	private const string ROUNDS_50_ACHIEVEMENT_ID = "zen_50_rounds_id";
	private const string ROUNDS_100_ACHIEVEMENTS_ID = "zen_100_rounds_id";
	private const string ROUNDS_250_ACHIEVEMENTS_ID = "zen_250_rounds_id";
	private const string ROUNDS_500_ACHIEVEMENTS_ID = "zen_500_rounds_id";
	private const string ROUNDS_1000_ACHIEVEMENTS_ID = "zen_1000_rounds_id";
	private static Action<bool> st;
	private static Action<bool> su;
	static GameServicesHeleper()
	{
		GameServicesHeleper.authenticateTry = 0;
		GameServicesHeleper.authTry = false;
		GameServicesHeleper.score = 0;
		GameServicesHeleper.scoreAchievements = new Dictionary<int, string>
		{
			{ 25, SCORE_25_ACHIEVEMENT_ID },
			{ 50, SCORE_50_ACHIEVEMENT_ID },
			{ 100, SCORE_100_ACHIEVEMENT_ID },
			{ 250, SCORE_250_ACHIEVEMENT_ID },
			{ 500, SCORE_500_ACHIEVEMENT_ID },
			{ 1000, SCORE_1000_ACHIEVEMENT_ID }
		};
		GameServicesHeleper.roundsAchievements = new Dictionary<int, string>
		{
			{ 50, ROUNDS_50_ACHIEVEMENT_ID },
			{ 100, ROUNDS_100_ACHIEVEMENTS_ID },
			{ 250, ROUNDS_250_ACHIEVEMENTS_ID },
			{ 500, ROUNDS_500_ACHIEVEMENTS_ID },
			{ 1000, ROUNDS_1000_ACHIEVEMENTS_ID }
		};
	}
	private void Awake()
	{
		PlayGamesPlatform.Activate();
	}
	public static void AuthenticateAndroid()
	{
		// While authTry is true, later calls return at once; Authenticate below has no such guard.
		if (GameServicesHeleper.authTry)
		{
			return;
		}
		PlayGamesPlatform.Instance.Authenticate(GameServicesHeleper.HandleAction);
		GameServicesHeleper.authTry = true;
	}
	private static void HandleAction(bool success)
	{
		// Called with the sign-in result; a failed attempt clears socialLogged.
		GameServicesHeleper.socialLogged = success;
	}
	public static void Authenticate()
	{
		PlayGamesPlatform.Instance.Authenticate(GameServicesHeleper.HandleAction);
	}
	public static bool Authenticated()
	{
		return GameServicesHeleper.socialLogged;
	}
	public static void CheckScoreLeaderboards()
	{
		if (!GameServicesHeleper.Authenticated())
		{
			return;
		}
		// Reports only when the stored best is higher than the last value sent, so repeated calls
		// with an unchanged best send nothing, and a best of 0 is never sent.
		if (SoomlaStart.GetBestScore() > GameServicesHeleper.score)
		{
			GameServicesHeleper.ReportBestScore(SoomlaStart.GetBestScore());
			GameServicesHeleper.score = SoomlaStart.GetBestScore();
		}
	}
	public static void CheckScoreAchievements()
	{
		int bestScore = SoomlaStart.GetBestScore();
		foreach (KeyValuePair<int, string> current in GameServicesHeleper.scoreAchievements)
		{
			// With entries visited in the order they were added, a best score of 120 unlocks 25,
			// 50 and 100, then returns at 250 without checking 500 or 1000.
			if (bestScore >= current.Key)
			{
				GameServicesHeleper.UnlockAchievement(current.Value);
			}
			else
			{
				return;
			}
		}
	}
	public static void CheckRoundsAchievements()
	{
		int gamesPlayed = SoomlaStart.GetGamesPlayed();
		foreach (KeyValuePair<int, string> current in GameServicesHeleper.roundsAchievements)
		{
			// Same early exit as the score check: with 120 games played, the 50 and 100 rounds
			// achievements are reported and the loop stops at 250.
			if (gamesPlayed >= current.Key)
			{
				GameServicesHeleper.UnlockAchievement(current.Value);
			}
			else
			{
				return;
			}
		}
	}
	public static void ShowLeaderBoards()
	{
		if (!GameServicesHeleper.Authenticated())
		{
			// Sign-in is started but not awaited; the leaderboard UI is requested straight after
			// either way.
			GameServicesHeleper.Authenticate();
		}
		PlayGamesPlatform.Instance.ShowLeaderboardUI(BEST_SCORE_LEADERBOARD_ID);
	}
	public static void ShowAchievements()
	{
		if (!GameServicesHeleper.Authenticated())
		{
			return;
		}
	}
	private static int GetScore()
	{
		if (!GameServicesHeleper.Authenticated())
		{
			return 0;
		}
		return 0;
	}
	public static void ReportBestScore(long score)
	{
		if (!GameServicesHeleper.Authenticated())
		{
			return;
		}
		PlayGamesPlatform.Instance.ReportScore(score, BEST_SCORE_LEADERBOARD_ID, null);
	}
	private static void UnlockAchievement(string achievementID)
	{
		if (!GameServicesHeleper.Authenticated())
		{
			return;
		}
		// 100.0 means full progress, so one report unlocks the achievement.
		PlayGamesPlatform.Instance.ReportProgress(achievementID, 100.0, null);
	}
}
