using UnityEngine;

/// <summary>
/// Persistent canvas whose loading panel covers scene loads. Its first child is also the wait
/// panel shown around a purchase.
/// </summary>
public class LoadingCanvas : MonoBehaviour {

	public static LoadingCanvas instance
	{
		get;
		private set;
	}

	public GameObject loadingPanel;

	void Awake () {
		// Kept across scenes like GameManager; the copy in a reloaded menu removes itself.
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else if (instance != this) {
			Destroy (gameObject);
		}
	}
}
