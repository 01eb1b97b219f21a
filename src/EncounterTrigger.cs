using UnityEngine;
using UnityEngine.SceneManagement;

public class EncounterTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}

    /// <summary>
    /// Only colliders tagged Player raise the event, which carries this trigger's object.
    /// </summary>
    private void OnTriggerEnter(Collider coll) {
        if(coll.tag == "Player") {
            EventManager.Instance.TriggerEvent(new EncounterTriggeredEvent(this.gameObject));
        }
    }

    // Update is called once per frame
    void Update () {
	
	}
}
