/*
 * Spawns one to three random monsters into preset slots when a StartEncounterEvent arrives, places
 * the room beside the player by last facing direction, then runs a coroutine that tells each
 * living monster in turn to attack. Monster IsDead streams end the battle as a win, raising
 * EndEncounterEvent; player death raises GameLoseEvent.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using UniRx;
using System.Collections.Generic;

public class EncounterRoomController : MonoBehaviour {
    /// <summary>
    /// The attack delay between each actor.
    /// </summary>
    [Header("Encounter")]
    [SerializeField] protected Vector2 _ActionDelays = new Vector2(1, 3);
    public Vector2 ActionDelays {
        get {
            return _ActionDelays;
        }
        set {
            _ActionDelays = value;
        }
    }

    [Header("Things")]
    public Animator EncounterFloor;

    /// <summary>
    /// Houses all the encounter positioning
    /// </summary>
    [Header("Positioning")]
    [SerializeField] protected Transform _RoomTransform;
    /// <summary>
    /// Each entry maps a GameConstants player direction to the room offset and Euler rotation used
    /// by PlaceRoom.
    /// </summary>
    [SerializeField] protected RoomPosition[] _RoomPositions;
    [System.Serializable]
    public struct RoomPosition {
        public int PlayerDirection;
        public Vector3 RoomPositionOffset;
        public Vector3 RoomRotation;
    }

    [SerializeField]
    [Header("Data")]
    protected MonsterPositions[] _MonsterPositions;
    /// <summary>
    /// MonsterNumber is matched against the rolled monster count; Positions supplies one spawn slot
    /// per monster.
    /// </summary>
    [System.Serializable]
    public struct MonsterPositions {
        public int MonsterNumber;
        public Transform[] Positions;        
    }

    [SerializeField]protected GameObject[] _MonsterPrefabs;

    [SerializeField]protected PlayerController _Player;
    [SerializeField]protected List<MonsterController> _Monsters;
    protected int _DeadCount;
    /// <summary>
    /// Kept so BattleEnding can stop the exact attack loop that StartEncounter started.
    /// </summary>
    protected IEnumerator _BattleRoutine;

    protected System.IDisposable _PlayerDeadDisposable;

    // Use this for initialization
    void Start() {
        if(Blackboard.Instance != null) {
            _Player = Blackboard.Instance.Player.GetComponent<PlayerController>();
        }
        EventManager.Instance.AddListener<StartEncounterEvent>(OnStartEncounterEvent);
    }

    private void OnDestroy() {
        if(EventManager.Instance != null) {
            EventManager.Instance.RemoveListener<StartEncounterEvent>(OnStartEncounterEvent);

        }
    }

    void OnStartEncounterEvent(StartEncounterEvent e) {
        GenerateRandomEncounter();
        PlaceRoom();
        StartEncounter();
    }

    void PlaceRoom() {
        if(_RoomTransform != null) {
            // With no matching entry FirstOrDefault yields a default struct, so rotation and
            // offset are both zero.
            RoomPosition rp = _RoomPositions.Where(x => x.PlayerDirection == GameConstants.PLAYER_LAST_DIRECTION).FirstOrDefault();
            _RoomTransform.rotation = Quaternion.Euler(rp.RoomRotation.x, rp.RoomRotation.y, rp.RoomRotation.z);
            // Height is fixed at 0.2; e.g. player at (4, 1.5, 7) with offset (0, 0, 2) puts the
            // room at (4, 0.2, 9).
            _RoomTransform.position = new Vector3(_Player.transform.position.x, 0.2f, _Player.transform.position.z) + rp.RoomPositionOffset;
        }
    }

    /// <summary>
    /// Generates the random encounter.
    /// </summary>
    void GenerateRandomEncounter() {
        _Monsters = new List<MonsterController>();
        // The int overload excludes the maximum, so this rolls 1, 2 or 3.
        int numMonster = Random.Range(1, 4);

        MonsterPositions mps = _MonsterPositions.Where(x => x.MonsterNumber == numMonster).FirstOrDefault();
        foreach (Transform pos in mps.Positions) {
            GameObject obj = GameObject.Instantiate(_MonsterPrefabs[Random.Range(0, _MonsterPrefabs.Length)]);
            // The slot name suffix gives each spawned monster a distinct name, which
            // MonsterController relies on when matching AttackEvent targets by name.
            obj.name = obj.name + " " + pos.name;
            obj.transform.SetParent(pos);
            obj.transform.localPosition = Vector3.zero;
            _Monsters.Add(obj.GetComponent<MonsterController>());
        }
    }

    /// <summary>
    /// Starts the encounter.
    /// </summary>
    void StartEncounter() {
        // The handle is stored so EndEncounter can stop listening for player death.
        _PlayerDeadDisposable = _Player.IsDead.Subscribe(x => {
            if (x) {
                StartCoroutine(BattleEnding(false));
            }
        });

        _Player.BlockAttackInput = false;

        _DeadCount = 0;
        foreach (MonsterController monsterCtrl in _Monsters) {
            monsterCtrl.IsDead.Subscribe(x => {
                if (x) {
                    ++_DeadCount;                    
                }

                // This check sits outside the if, so it runs on every emission, including the
                // initial false one a ReactiveProperty sends on subscribe.
                if (_DeadCount == _Monsters.Count) {
                    StartCoroutine(BattleEnding(true));
                }
            });
        }

        // Start picking monsters in turn and tell them to attack!
        _BattleRoutine = BattleTest();
        StartCoroutine(_BattleRoutine);
    }

    public void EndEncounter() {
        _PlayerDeadDisposable.Dispose();
        _Player.BlockAttackInput = true;
    }


    /// <summary>
    /// Start the chosen actor to attack.
    /// </summary>
    /// <returns>The test.</returns>
    IEnumerator BattleTest() {
        EncounterFloor.Play("EncounterFloorIdle");
        yield return new WaitForSeconds(0.1f);
        EncounterFloor.Play("EncounterFloorAnimations");
        yield return new WaitForSeconds(0.75f);
        yield return null;
        yield return new WaitForSeconds(3f);

        int currentIndex = 0;

        while (true) {
            // Destroyed monsters compare equal to null and are skipped without a delay, so only
            // living ones take turns.
            if (_Monsters[currentIndex] != null) {
                _Monsters[currentIndex].StartAttack();

                // The float overload picks any delay between the bounds; the default (1, 3) waits
                // one to three seconds.
                float nextDuration = Random.Range(_ActionDelays.x, _ActionDelays.y);
                yield return new WaitForSeconds(nextDuration);
            }

            ++currentIndex;
            // Wraps the index; with three monsters turns go 0, 1, 2, 0 and so on.
            if (currentIndex == _Monsters.Count) {
                currentIndex = 0;
            }

            yield return null;
        }
    }

    IEnumerator BattleEnding(bool win) {
        StopCoroutine(_BattleRoutine);
        if (win) {
            yield return new WaitForSeconds(2);
            EncounterFloor.Play("EncounterEndFloor");
            yield return new WaitForSeconds(2);
            EncounterFloor.Play("EncounterFloorIdle");
            EndEncounter();
            EventManager.Instance.TriggerEvent(new EndEncounterEvent());
            if (_RoomTransform != null) {
                _RoomTransform.position = new Vector3(0, 1000, 0);
            }
        } else {
            // On a loss only GameLoseEvent is raised; EndEncounter is not called.
            EventManager.Instance.TriggerEvent(new GameLoseEvent());
        }
    }
}
