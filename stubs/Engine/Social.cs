// Stand-in for UnityEngine's Social and UnityEngine.SocialPlatforms (ISocialPlatform, ILocalUser, IUserProfile):
// a platform where sign-in never succeeds.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new NoSocialPlatform();

		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }

		sealed class NoSocialPlatform : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser { get { return this; } }
			public string userName { get { return ""; } }
			public string id { get { return "0"; } }
			public bool authenticated { get { return false; } }

			// Answers at once: not signed in.
			public void Authenticate(Action<bool> callback)
			{
				Debug.Log("Social: sign-in is not available.");
				// Always false; Unity's fallback local platform signs in a local user and answers
				// true.
				callback?.Invoke(false);
			}

			public void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI (no social platform)"); }
			public void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI (no social platform)"); }
		}
	}
}
