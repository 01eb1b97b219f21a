/*
 * A pickup that responds to VR gaze and click only while the maze controller reports the player
 * standing on the item's Coord: hovering doubles the cube's scale, leaving restores the scale
 * saved at Start, and clicking hides the item, raises a HealEvent with HealValue and plays the
 * item sound.
 */
using UnityEngine;
using VRStandardAssets.Utils;

public class ItemTrigger : MonoBehaviour {

    public VRInteractiveItem VRInteractive;
    public GameObject Cube;

    public float HealValue = 15;

    public GameController.MazeCoord Coord;

    Vector3 PrevScale;

    // Use this for initialization
    void Start () {
        // The starting scale is captured once so OnItemOut can restore it; e.g. a scale of 1 grows
        // to 2 on hover and returns to 1.
        PrevScale = new Vector3(Cube.transform.localScale.x, Cube.transform.localScale.y, Cube.transform.localScale.z);

        VRInteractive.OnClick += OnItemClick;
        VRInteractive.OnOver += OnItemOver;
        VRInteractive.OnOut += OnItemOut;
    }

    void OnItemOut() {
        if (Blackboard.Instance.MazeGameController.CurrentPlayerPosition.X == Coord.X && Blackboard.Instance.MazeGameController.CurrentPlayerPosition.Y == Coord.Y) {
            Cube.transform.localScale = PrevScale;
        }        
    }

    void OnItemOver() {
        if (Blackboard.Instance.MazeGameController.CurrentPlayerPosition.X == Coord.X && Blackboard.Instance.MazeGameController.CurrentPlayerPosition.Y == Coord.Y) {
            // Scales relative to the current size; PrevScale undoes it.
            Cube.transform.localScale = new Vector3(Cube.transform.localScale.x * 2, Cube.transform.localScale.y * 2, Cube.transform.localScale.z * 2);
        }
    }

    void OnItemClick() {      
        if(Blackboard.Instance.MazeGameController.CurrentPlayerPosition.X == Coord.X && Blackboard.Instance.MazeGameController.CurrentPlayerPosition.Y == Coord.Y ) {
            gameObject.SetActive(false);
            EventManager.Instance.TriggerEvent(new HealEvent(HealValue));
            AudioManager.Instance.Play("item", false, 1f, 0f);
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
