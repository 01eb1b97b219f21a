using UnityEngine;
using System.Linq;

/// <summary>
/// Base monster action; the base Act and ReceiveEvent do nothing, so subclasses override them.
/// </summary>
public class Motion : MonoBehaviour {
    [SerializeField]
    [Header("Data")]
    protected string _ID;
    public string ID {
        get {
            return _ID;
        }
    }

    /// <summary>
    /// The on action finished.
    /// </summary>
    [HideInInspector]
    public UnityStringEvent OnActionFinished;

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected virtual void Start() {
        // Creates the event when none was serialized, so OnActionFinished is non-null after Start;
        // listeners added before Start may find null.
        if (OnActionFinished == null) {
            OnActionFinished = new UnityStringEvent();
        }
    }

    /// <summary>
    /// Act this instance.
    /// </summary>
    public virtual void Act() {

    }

    /// <summary>
    /// Receives the event from the Animation Controller (Animator -> Animation Controller)
    /// </summary>
    /// <param name="ev">Ev.</param>
    public virtual void ReceiveEvent(AnimationEvent ev) {

    }
}
