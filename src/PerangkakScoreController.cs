/*
 * Extends the base score with a floor counter. The counter rises on each ChangeFloorEvent this
 * component receives and adds a floor bonus to every score gain. Submitting also reports the total
 * to _GPManager when one is assigned.
 */
using UniRx;
using UnityEngine;

public class PerangkakScoreController : ScoreController
{
    [SerializeField]
    [Header("Game Specific")]
    private IntReactiveProperty _Floor;
    
    [SerializeField]
    [Header("Social")]
    private GPManager _GPManager;

    [SerializeField]
    private float _FloorScoreModifier = 0.25f;

    public IntReactiveProperty Floor
    {
        get {  return _Floor; }
    }

    protected override void Start()
    {
        // The base Start calls the overridden Reset, so the floor begins at 1.
        base.Start();
        EventManager.Instance.AddListener<ChangeFloorEvent>(OnChangeFloorEvent);
    }

    /// <summary>
    /// Removes the floor listener here and the score listeners in base.OnDestroy.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<ChangeFloorEvent>(OnChangeFloorEvent);
        }
    }

    private void OnChangeFloorEvent(ChangeFloorEvent e)
    {
        _Floor.Value = _Floor.Value+1;
    }

    public override void Reset()
    {
        base.Reset();
        _Floor.Value = 1;
    }

    public override void AddScore(int score)
    {
        // Floor 3, modifier 0.25, score 10: ceil(2 × 0.25 × 10) = 5, so 15 is added. On floor 1
        // the bonus is always 0.
        int floorBonus = Mathf.CeilToInt((_Floor.Value - 1) * _FloorScoreModifier * score);
        
        base.AddScore(score + floorBonus);
    }

    public override void SubmitScore()
    {
        base.SubmitScore();

        if (_GPManager != null)
        {
            _GPManager.ReportScore(_Score.Value);
        }
    }
}
