/*
 * Holds two static flags: the achievements one starts true, the leaderboards one false.
 */
using UnityEngine;

public class GameConfigs2015 : MonoBehaviour {

	public static bool ShowAchievementsOnSignIn = true;
	public static bool ShowLeaderBoardsOnSignIn;
}
