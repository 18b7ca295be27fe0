/*
 * Opens the game service's achievements or leaderboards page through two static calls.
 */
using UnityEngine;

public class GSConfig : MonoBehaviour {

	public static void ShowAchievements(){
		Prime31.PlayGameServices.showAchievements();
	}

	public static void ShowLeaderBoard(){
		Prime31.PlayGameServices.showLeaderboards();
	}
}
