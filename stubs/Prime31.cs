// Stand-in for the Prime31 Google Play Game Services plug-in (a sign-in service): no service is reached.
using System;
using UnityEngine;

namespace Prime31 {

	public static class PlayGameServices {
		/// <summary>The service's state, set by the start or a test; signed out at start.</summary>
		public static bool signedIn;

		public static bool isSignedIn() => signedIn;
		public static void showAchievements() => Debug.Log("Play Games: achievements page");
		public static void showLeaderboards() => Debug.Log("Play Games: leaderboards page");
	}

	/// <summary>Raised by the start or a test, as the service would.</summary>
	public static class GPGManager {
		public static Action<string> authenticationSucceededEvent, authenticationFailedEvent;
		public static Action userSignedOutEvent;
	}
}
