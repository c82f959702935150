// Stands in for UnityEngine.Social and UnityEngine.SocialPlatforms: sign-in as the player named by UNITY_SOCIAL_USER, if set.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }
			public string userName { get; private set; }
			public string id { get; private set; }
			public Texture2D image { get; private set; }
			public void Authenticate(Action<bool> callback)
			{
				string user = Environment.GetEnvironmentVariable("UNITY_SOCIAL_USER");
				authenticated = !string.IsNullOrEmpty(user);
				id = userName = authenticated ? user : null;
				image = authenticated ? new Texture2D { name = user } : null;
				if (callback != null) callback(authenticated);
			}
		}

		static readonly ILocalUser user = new LocalUser();
		public static ILocalUser localUser { get { return user; } }
		/// <summary>
		/// The ID and progress are ignored and the callback only gets the sign-in state; Unity
		/// sends them to the active platform.
		/// </summary>
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(user.authenticated); }
		public static void ShowAchievementsUI() { }
	}
}
