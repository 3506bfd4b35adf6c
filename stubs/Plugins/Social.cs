// Stand-in for the outside social services (game sign-in and leaderboards, Facebook, Twitter): a plain stand-in, nothing is contacted.
// Every login signs in one local player; scores and posts are kept in memory for the run only.
using System;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable CS0067 // events the scripts subscribe to that no call here raises

namespace Prime31
{
	public enum GPGLeaderboardTimeScope { AllTime }
	public enum FacebookSessionDefaultAudience { Everyone }

	public class P31Error { }
	public class GPGPlayerInfo { public string name, playerId; }
	public class GPGScore { public string leaderboardId, playerId, displayName; public long value; }

	static class LocalPlayer { public const string Name = "Player", Id = "local-player"; }

	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent, authenticationFailedEvent;
		public static event Action licenseCheckFailedEvent;
		public static event Action<GPGPlayerInfo, string> loadPlayerCompletedEvent;
		public static event Action<List<GPGScore>> loadScoresSucceededEvent;
		public static event Action<string, string> loadScoresFailedEvent, loadCurrentPlayerLeaderboardScoreFailedEvent;
		public static event Action<GPGScore> loadCurrentPlayerLeaderboardScoreSucceededEvent;
		internal static void Authenticated(string id) => authenticationSucceededEvent?.Invoke(id);
		internal static void ScoresLoaded(List<GPGScore> scores) => loadScoresSucceededEvent?.Invoke(scores);
	}

	public static class PlayGameServices
	{
		static bool signedIn;
		static readonly Dictionary<string, List<GPGScore>> boards = new Dictionary<string, List<GPGScore>>();
		// The leaderboard last asked for with showLeaderboard (no board is shown).
		public static string LastShownLeaderboard { get; private set; }

		public static bool isSignedIn() => signedIn;
		/// <summary>
		/// Always succeeds and raises the success event at once with a fixed local id, whereas a
		/// real silent sign-in can fail or answer later.
		/// </summary>
		public static void attemptSilentAuthentication() { signedIn = true; GPGManager.Authenticated(LocalPlayer.Id); }
		public static GPGPlayerInfo getLocalPlayerInfo() => signedIn ? new GPGPlayerInfo { name = LocalPlayer.Name, playerId = LocalPlayer.Id } : null;
		public static void showLeaderboard(string leaderboardId) => LastShownLeaderboard = leaderboardId;

		// Keeps the signed-in player's best score on that board.
		public static void submitScore(string leaderboardId, long score, string scoreTag)
		{
			// The score tag is never stored, and calls made before sign-in are dropped without any
			// failure event.
			if (!signedIn) return;
			if (!boards.TryGetValue(leaderboardId, out var list)) boards[leaderboardId] = list = new List<GPGScore>();
			var mine = list.Find(s => s.playerId == LocalPlayer.Id);
			if (mine == null) list.Add(new GPGScore { leaderboardId = leaderboardId, playerId = LocalPlayer.Id, displayName = LocalPlayer.Name, value = score });
			else if (score > mine.value) mine.value = score;
		}

		/// <summary>
		/// The time scope, social and window arguments are ignored: each call returns every score
		/// of the run on that board, and an unknown board gives an empty list rather than a failure
		/// event.
		/// </summary>
		public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
		{
			boards.TryGetValue(leaderboardId, out var list);
			GPGManager.ScoresLoaded(list == null ? new List<GPGScore>() : new List<GPGScore>(list));
		}
	}

	public static class TwitterManager
	{
		public static event Action<string> loginSucceededEvent, loginFailedEvent;
		public static event Action<bool> tweetSheetCompletedEvent;
		internal static void LoggedIn(string userName) => loginSucceededEvent?.Invoke(userName);
	}

	public static class TwitterCombo
	{
		static bool loggedIn;
		static readonly List<(string text, string imagePath)> posts = new List<(string, string)>();
		// Status posts made this run (image path null when none); nothing is sent.
		public static IReadOnlyList<(string text, string imagePath)> Posts => posts;

		public static void init(string consumerKey, string consumerSecret) { }
		public static bool isLoggedIn() => loggedIn;
		/// <summary>
		/// Logs in at once with no dialog and always succeeds, so the login failed event is never
		/// raised.
		/// </summary>
		public static void showLoginDialog() { loggedIn = true; TwitterManager.LoggedIn(LocalPlayer.Name); }
		public static void logout() => loggedIn = false;
		public static void postStatusUpdate(string status, string pathToImage = null) { if (loggedIn) posts.Add((status, pathToImage)); }
	}

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent, reauthorizationSucceededEvent;
		public static event Action<P31Error> reauthorizationFailedEvent, loginFailedEvent, dialogFailedEvent, shareDialogFailedEvent;
		public static event Action<bool> facebookComposerCompletedEvent;
		public static event Action<Dictionary<string, object>> shareDialogSucceededEvent;
		internal static void Opened() => sessionOpenedEvent?.Invoke();
		internal static void Reauthorized(P31Error error) { if (error == null) reauthorizationSucceededEvent?.Invoke(); else reauthorizationFailedEvent?.Invoke(error); }
		internal static void Shared(Dictionary<string, object> result) => shareDialogSucceededEvent?.Invoke(result);
	}

	public static class FacebookCombo
	{
		static bool open;
		static readonly List<string> granted = new List<string>();

		public static void init() { }
		public static bool isSessionValid() => open;
		public static List<string> getSessionPermissions() => new List<string>(granted);

		/// <summary>
		/// Opens a session and grants every permission asked for, without the player being asked.
		/// </summary>
		public static void loginWithReadPermissions(string[] permissions)
		{
			open = true;
			Grant(permissions);
			FacebookManager.Opened();
		}

		public static void logout() { open = false; granted.Clear(); }

		public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
		{
			if (!open) { FacebookManager.Reauthorized(new P31Error()); return; }
			Grant(permissions);
			FacebookManager.Reauthorized(null);
		}

		// Answers as a share the player posted: the posted parameters plus "completionGesture" = "post".
		public static void showFacebookShareDialog(Dictionary<string, object> parameters)
		{
			var result = new Dictionary<string, object>(parameters) { ["completionGesture"] = "post" };
			FacebookManager.Shared(result);
		}

		static void Grant(string[] permissions)
		{
			foreach (var p in permissions) if (!granted.Contains(p)) granted.Add(p);
		}
	}

	public static class Utils
	{
		// Writes the object (a dictionary one entry a line) to standard error.
		public static void logObject(object obj)
		{
			if (obj is IDictionary dict) foreach (DictionaryEntry e in dict) Console.Error.WriteLine(e.Key + ": " + e.Value);
			else Console.Error.WriteLine(obj);
		}
	}
}
