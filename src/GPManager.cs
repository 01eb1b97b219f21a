/*
 * Wraps Google Play Games sign-in, leaderboard display and score reporting. Initialize activates
 * the platform and Login authenticates the local user; each is skipped once its flag is set.
 * ReportScore works only after both have succeeded, announcing the score on OnReportScoreStart and
 * the result on OnReportScoreEnd. In debug mode both flags are forced on, and the report is
 * replaced by a delayed random outcome.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using System.Collections;
using DG.Tweening;
using UnityEngine.Events;

public class GPManager : MonoBehaviour
{
    ///
    /// Variables
    ///

    // Inspector Variables
    [SerializeField]
    protected bool _Initialized;
    [SerializeField]
    protected bool _Authenticated;

    // Public
    [HideInInspector]
    public UnityIntEvent OnReportScoreStart;
    [HideInInspector]
    public UnityBoolEvent OnReportScoreEnd;
    public bool IsDebugMode;

    ///
    /// Properties
    ///

    public bool Authenticated
    {
        get { return this._Authenticated; }
    }

    ///
    /// Event Functions
    /// 

    ///
    /// Unity Event Function
    private void Awake()
    {
        // A missing event is created here, so the Invoke calls below always have one.
        if (OnReportScoreStart == null)
            OnReportScoreStart = new UnityIntEvent();

        if (OnReportScoreEnd == null)
            OnReportScoreEnd = new UnityBoolEvent();
    }

    ///
    /// Unity Event Function
    private void Start()
    {
        // Counts as initialized when the Play Games platform is already the active social
        // platform, so a prior activation is kept.
        this._Initialized = Social.Active == PlayGamesPlatform.Instance;
        this._Authenticated = Social.localUser.authenticated;

        if (IsDebugMode)
        {
            _Initialized = true;
            _Authenticated = true;
        }
    }

    ///
    /// Main Functions
    ///

    ///
    /// Initialize PlayGamePlatform
    public void Initialize()
    {
        if (this._Initialized)
            return;

        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        this._Initialized = true;
    }

    ///
    /// Perform login
    public void Login()
    {
        if (this._Authenticated)
            return;

        // Authentication completes asynchronously, so _Authenticated changes only when the
        // callback runs. A failed attempt leaves it false for a later retry.
        Social.localUser.Authenticate((bool success) =>
        {
            this._Authenticated = success;
        });
    }

    ///
    /// Show leaderboards
    public void ShowLeaderboardUI()
    {
        if (this._Initialized)
            PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }

    ///
    /// Report Score to leaderboard
    public void ReportScore(int score)
    {
        if (this._Initialized
                && this._Authenticated)
        {
            // The start event fires before the report is sent and the end event fires from the
            // callback or coroutine, so listeners get start before end.
            OnReportScoreStart.Invoke(score);

            if (IsDebugMode)
            {
                StartCoroutine(DebugScoreSubmission());
            }
            else
            {
                Social.ReportScore(score, "YOUR_LEADERBOARD_ID",
                    (bool success) =>
                    {
                        if (success)
                        {
                            Debug.Log("[GPManager] Score successfully submitted.");
                        }
                        else
                        {
                            Debug.Log("[GPManager] Score submission failed.");
                        }

                        OnReportScoreEnd.Invoke(success);
                    });
            }
        }
    }

	///
	/// DEBUG
	///

	IEnumerator DebugScoreSubmission()
	{
		// Random.Range with int bounds excludes the upper bound, so it returns 0 or 1 and success
		// is a coin flip after five seconds.
		yield return new WaitForSeconds(5.0f);
		OnReportScoreEnd.Invoke(Random.Range(0, 2) == 0);
	}
}
