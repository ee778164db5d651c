// Stand-in for the game-services wrapper (Google Play Games / Game Center: sign-in, leaderboards, achievements, cloud save):
// never logged in, so nothing is submitted or shown and there is no save in the cloud.
using System;
using System.Collections;

public static class GameCenterWrapper
{
	public enum AchievementType { ACE, BERSERKER, BULLDOZER, DECUMAN, FLIPPER, HUNTER, JUGGERNAUT, JUNIOR_MECHANIC, MAGNAT, ROAD_ROLLER, ROCKETEER, SENIOR_MECHANIC, STRONGMAN, SURVIVOR, TRAINE_MECHANIC, UNSTOPPABLE, VALIANT }

	public static bool isLoggedIn;

	// Raised when the cloud holds a save; the cloud never does.
	public static event Action OnAvailableSaveFound;

	public static void Init() { }

	// Looks for a cloud save once signed in; there is none.
	public static IEnumerator WaitForGameCenter() { yield break; }

	public static void SaveGameSave() { }
	public static void ShowCloudProgress() { }
	public static void ReplaceLocalSaveFromCloud() { }
	public static void LeaderboardUIShow() { }
	public static void AchievementsShow() { }
	public static void LeaderboardKillsSubmit(int kills) { }
	public static void LeaderboardHighscoreSubmit(int score) { }
	public static void AchievementUpdate(AchievementType achievement, int value) { }
}
