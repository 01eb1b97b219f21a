/*
 * Exposes inspector-assigned references to the player object, the maze game controller and the
 * monster indicator through read-only properties, reached by other scripts through a static
 * instance.
 */
using UnityEngine;

public class Blackboard : MonoBehaviour {

    /// <summary>
    /// Singleton Instance of this class.
    /// </summary>
    public static Blackboard Instance;

    [SerializeField] protected GameObject _Player;
    public GameObject Player {
        get {
            return _Player;
        }
    }

    [SerializeField] protected GameController _MazeGameController;
    public GameController MazeGameController {
        get {
            return _MazeGameController;
        }
    }

    [SerializeField] protected MonsterIndicator _MonsterIndicator;
    public MonsterIndicator MonsterIndicator {
        get {
            return _MonsterIndicator;
        }
    }

    private void Awake() {
        // The first Awake to run keeps Instance; later copies never replace it.
        if (Instance == null) {
            Instance = this;
        }
    }
}
