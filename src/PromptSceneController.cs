/*
 * A gate screen that asks for Fire1, Fire2 and Fire3, in any order and over any number of frames.
 * Each press swaps that button's prompt for its confirmation. Once all three are pressed, page 2
 * shows and the game scene loads 3 seconds later. Escape returns to PreviousScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PromptSceneController : MonoBehaviour
{
	[Header("Pages")]
	public GameObject Page1;
	public GameObject Page2;

	[Header("Asking buttons")]
	public GameObject PlsFire1Btn;
	public GameObject PlsFire2Btn;
	public GameObject PlsFire3Btn;

	[Header("Ok buttons")]
	public GameObject OkFire1Btn;
	public GameObject OkFire2Btn;
	public GameObject OkFire3Btn;

	public string GameScene = "DungeonScene";
	public string PreviousScene = "MenuScene";

	/// <summary>
	/// Never cleared, so a press counts once for as long as the screen is open.
	/// </summary>
	private bool f1activated = false;
	private bool f2activated = false;
	private bool f3activated = false;
	private int currentPage = 1;
	private bool loadingGame = false;

	void Start()
	{
		currentPage = 1;
		loadingGame = false;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			SceneManager.LoadScene(PreviousScene);
		}

		// Activation a button
		if (Input.GetButtonDown("Fire1"))
		{
			PlsFire1Btn.SetActive(false);
			OkFire1Btn.SetActive(true);
			f1activated = true;
		}
		if (Input.GetButtonDown("Fire2"))
		{
			PlsFire2Btn.SetActive(false);
			OkFire2Btn.SetActive(true);
			f2activated = true;
		}
		if (Input.GetButtonDown("Fire3"))
		{
			PlsFire3Btn.SetActive(false);
			OkFire3Btn.SetActive(true);
			f3activated = true;
		}

		if (f1activated && f2activated && f3activated)
		{
			currentPage = 2;
			// The all-pressed condition stays true on every later frame, so this flag keeps the
			// load coroutine from starting more than once.
			if (!loadingGame)
			{
				loadingGame = true;
				StartCoroutine(WaitAndLoadGame());
			}
		}

		// Page visibility is applied every frame from currentPage.
		if (currentPage == 1)
		{
			Page1.SetActive(true);
			Page2.SetActive(false);
		}
		else if (currentPage == 2)
		{
			Page1.SetActive(false);
			Page2.SetActive(true);
		}
	}

	IEnumerator WaitAndLoadGame()
	{
		yield return new WaitForSeconds(3);
		SceneManager.LoadScene(GameScene);
	}
}
