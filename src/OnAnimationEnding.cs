/*
 * Declares inspector-serializable UnityEvent types with a bool, int or string argument, and an
 * animator state behaviour that reports when its state is left. OnAnimationEnding clears End when
 * the state is entered, sets it on exit, then invokes OnAnimationEnd if one is assigned.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Concrete subclasses are needed because Unity's serializer does not show generic
/// UnityEvent&lt;T&gt; fields.
/// </summary>
[System.Serializable]
public class UnityBoolEvent : UnityEvent<bool> { }

[System.Serializable]
public class UnityIntEvent : UnityEvent<int> { }

[System.Serializable]
public class UnityStringEvent : UnityEvent<string> { }

public class OnAnimationEnding : StateMachineBehaviour
{
    ///
    /// Variables
    ///

    // Inspector Variables
    [SerializeField]
    protected string _ID;

    // Private / Protected
    protected bool _End;

    // Public
    public UnityEvent OnAnimationEnd;

    ///
    /// Properties
    ///

    public string ID
    {
        get { return this._ID; }
    }
    public bool End
    {
        get { return this._End; }
    }

    ///
    /// Event Functions
    ///

    ///
    /// Unity Event Function
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _End = false;
    }

    ///
    /// Unity Event Function
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _End = true;
        if (OnAnimationEnd != null)
        {
            OnAnimationEnd.Invoke();
        }
    }
}
