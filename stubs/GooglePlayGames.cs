// Stand-in for the Google Play Games sign-in plugin and Unity's Social.localUser: there is no
// account service here, so sign-in always answers "not signed in".
using System;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool Activated { get; private set; }

		public static void Activate() { Activated = true; }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public class LocalUser
	{
		public void Authenticate(Action<bool> callback) { callback(false); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static SocialPlatforms.LocalUser localUser { get; } = new SocialPlatforms.LocalUser();
	}
}
