// Stand-in for the ads plugin (TalroDor.Ads): access to the scene's single component of a type.
using UnityEngine;

namespace TalroDor.Ads
{
	public static class Singleton<T> where T : Object
	{
		// Looked up on each read, so it always names the current scene's T (null when none).
		public static T instance { get { return Object.FindObjectOfType<T>(); } }
	}
}
