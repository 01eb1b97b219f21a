using UnityEngine;
using System.Linq;

public class MonsterAnimationController : MonoBehaviour {
    public MonsterController MonsterCtrl;

    // Use this for initialization
    void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Called by animation events; stringParameter picks the Motion by ID, and IDs with no match
    /// are ignored.
    /// </summary>
    public void MotionEvent(AnimationEvent ev) {
        Motion m = MonsterCtrl.GetMotions().Where(x => x.ID.Equals(ev.stringParameter)).FirstOrDefault();
        if(m != null) {
            m.ReceiveEvent(ev);
        }
    }
}
