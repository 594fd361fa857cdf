// Stand-in for the Google Play Games sign-in plugin and Unity's Social.localUser: there is no
// account service here, so sign-in always answers "not signed in" and writes one line saying so.
using System;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static void Activate() { }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public class LocalUser
	{
		public void Authenticate(Action<bool> callback)
		{
			Debug.Log("Sign-in: not signed in");
			callback(false);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static SocialPlatforms.LocalUser localUser { get; } = new SocialPlatforms.LocalUser();
	}
}
