// Stand-in for Unity's Social API (UnityEngine.Social, GameCenter sign-in and achievements); no sign-in service here, nothing goes over the network:
// the player is not signed in unless a test signs in, and reported progress is only recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static bool signedIn;

		class LocalUser : SocialPlatforms.ILocalUser
		{
			public void Authenticate(Action<bool> callback) { callback(signedIn); }
		}

		public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();

		// Recorded for tests: each report (achievement id, progress).
		public static readonly List<KeyValuePair<string, double>> Reported = new List<KeyValuePair<string, double>>();

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Reported.Add(new KeyValuePair<string, double>(achievementID, progress));
			callback(signedIn);
		}

		// Test-facing: the player signs in (until Engine.Reset).
		public static void SignIn() { signedIn = true; }

		internal static void Reset() { signedIn = false; Reported.Clear(); }
	}
}
