using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
	///
	/// Variables
	///

	[Header("Scenes")]
	public string GameScene;
	public string AboutScene;

	[Header("Social")]
	public GPManager GPManager;

	[Header("Menu Pages")]
	public GameObject MainPage;
	public GameObject AboutPage;
	
	///
	/// Event Functions
	///
	
	///
	/// Unity Event Function
	private void Start ()
	{
        // Initialize must run before Login so authentication goes through the Play Games platform.
        InitializeGooglePlayGames();
        AudioManager.Instance.Play("birdchirp", true, 1f);
    }

    ///
    /// GooglePlay
	/// 

    ///
    /// GooglePlay initialization
    protected void InitializeGooglePlayGames()
    {
        this.GPManager.Initialize();
        this.GPManager.Login();
    }

	///
	/// Unity Event Function
	private void Update ()
	{

	}

	///
	/// OnClick functions
	///

	///
	/// Loads the game scene
	public void StartGame()
	{
		SceneManager.LoadScene(this.GameScene);
	}

    ///
    /// Loads the leaderboard overlay
    public void Leaderboard()
    {
        this.GPManager.ShowLeaderboardUI();
    }

	///
	/// Loads the about page
	public void About()
	{
		// The pages are exclusive; About and MainMenu always toggle both so exactly one is active.
		this.AboutPage.SetActive(true);
		this.MainPage.SetActive(false);
	}

	///
	/// Loads the main page
	public void MainMenu()
	{
		this.AboutPage.SetActive(false);
		this.MainPage.SetActive(true);
	}

	///
	/// Exits the application
	public void Exit()
	{
		Application.Quit();
	}
}
