/*
 * Holds the score in a reactive int that others can observe. It routes add, reset and submit
 * events to virtual methods that subclasses override. Listeners are added in Start and removed in
 * OnDestroy.
 */
using UniRx;
using UnityEngine;

public class ScoreController : MonoBehaviour
{
    [Header("Score")]
    [SerializeField]
    protected IntReactiveProperty _Score;

    public IntReactiveProperty Score
    {
        get { return _Score; }
    }

    protected virtual void Start()
    {
        // Reset runs before the listeners are added. Because it is virtual, subclasses reset their
        // own state here too.
        Reset();
        EventManager.Instance.AddListener<ScoreAddEvent>(OnScoreAddEvent);
        EventManager.Instance.AddListener<ScoreResetEvent>(OnScoreResetEvent);
        EventManager.Instance.AddListener<ScoreSubmitEvent>(OnScoreSubmitEvent);
    }

    protected virtual void OnDestroy()
    {
        // The manager may already be gone during teardown, so removal is skipped then.
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<ScoreAddEvent>(OnScoreAddEvent);
            EventManager.Instance.RemoveListener<ScoreResetEvent>(OnScoreResetEvent);
            EventManager.Instance.RemoveListener<ScoreSubmitEvent>(OnScoreSubmitEvent);
        }
    }

    private void OnScoreAddEvent(ScoreAddEvent e)
    {
        AddScore(e.Score);
    }

    private void OnScoreResetEvent(ScoreResetEvent e)
    {
        Reset();
    }

    private void OnScoreSubmitEvent(ScoreSubmitEvent e)
    {
        SubmitScore();
    }

    public virtual void Reset()
    {
        _Score.Value = 0;
    }

    public virtual void AddScore(int score)
    {
        _Score.Value = _Score.Value + score;
    }

    /// <summary>
    /// Does nothing in the base class; subclasses add reporting.
    /// </summary>
    public virtual void SubmitScore()
    {
    }
}
