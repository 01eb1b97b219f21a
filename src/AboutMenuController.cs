using UnityEngine;
using UnityEngine.SceneManagement;

public class AboutMenuController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Replaces the current scene; the name must be listed in the build settings.
	/// </summary>
	public void SwitchScene (string scene) {
		SceneManager.LoadScene (scene);
	}
}
