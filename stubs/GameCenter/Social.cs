// Stand-in for Unity's Social API (UnityEngine.Social, GameCenter sign-in and achievements); no sign-in service here, nothing goes over the network.
using System;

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
		class LocalUser : SocialPlatforms.ILocalUser
		{
			public void Authenticate(Action<bool> callback) { callback(false); }
		}

		public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }
	}
}
