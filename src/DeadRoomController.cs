/*
 * Shows the end-of-run score and the progress of its Google Play submission. It listens to
 * GPManager's start and end events. The start handler writes the score and runs a coroutine that
 * animates dots in the submission text. The end handler stops that coroutine and writes the
 * outcome.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Text;
using System.Collections.Generic;

public class DeadRoomController : MonoBehaviour
{
	[Header("Setup")]
	public GameController GameCtrl;

	[Header("Google Play")]
	public GPManager GPManager;

	public Text[] ScoreTexts;

	public Text[] ScoreSubmissionTexts;
	/// <summary>
	/// Set by the start handler so the end handler can stop the same dot animation.
	/// </summary>
	protected IEnumerator _ScoreSubmissionRoutine;

	private void Start()
	{
		// GPManager's Awake creates any missing event, so both exist by this Start.
		if (this.GPManager != null)
		{
			GPManager.OnReportScoreStart.AddListener(OnGPReportScoreStart);
			GPManager.OnReportScoreEnd.AddListener(OnGPReportScoreEnd);
		}
	}

	public void OnGPReportScoreStart(int score)
	{
		foreach(Text text in ScoreTexts)
		{
			text.text = "Your score is " + score + "!";
		}

		_ScoreSubmissionRoutine = SubmittingScore();
		StartCoroutine(_ScoreSubmissionRoutine);
	}

	/// <summary>
	/// Loops until stopped, cycling the dot count 1, 2, 3, 1 once per second, so the text reads
	/// "Submitting score." then gains a second and a third dot.
	/// </summary>
	private IEnumerator SubmittingScore()
	{
		string subtext = "Submitting score";
		int loading = 1;

		while (true)
		{
			StringBuilder sb = new StringBuilder(subtext);
			for (int i = 0; i < loading; i++)
			{
				sb.Append(".");
			}

			String subTextNew = sb.ToString();

			foreach (Text text in ScoreSubmissionTexts)
			{
				text.text = subTextNew;
			}

			loading++;
			if (loading > 3)
			{
				loading = 1;
			}

			yield return new WaitForSeconds(1.0f);
		}
	}

	public void OnGPReportScoreEnd(bool success)
	{
		if(this._ScoreSubmissionRoutine != null)
		{
			StopCoroutine(this._ScoreSubmissionRoutine);
			this._ScoreSubmissionRoutine = null;
		}

		String subtext = (success)
			? "Score submitted to Google Play"
			: "Score submission failed. Try another time.";

		foreach (Text text in ScoreSubmissionTexts)
		{
			text.text = subtext;
		}
	}

	public void Retry()
	{
		SceneManager.LoadScene("DungeonScene");
	}

	public void MainMenu()
	{
		SceneManager.LoadScene("MenuScene");
	}
}
