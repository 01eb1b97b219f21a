/*
 * Runs a test battle. It fades the screen in, then lets each monster attack in turn with random
 * pauses, and reloads the current scene when the battle ends. The player's death ends the battle
 * at once. The battle also ends once the number of monster deaths seen equals the number of
 * monsters. Both outcomes go through BattleEnding, which stops the attack loop through the stored
 * _BattleRoutine.
 */
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BattleMonsterTest : MonoBehaviour
{
    [SerializeField] protected PlayerController _Player;
    [SerializeField] protected MonsterController[] _Monsters;
    [SerializeField] protected Vector2 _ActionDelays = new Vector2(1f, 3f);

    protected int _DeadCount;
    protected IEnumerator _BattleRoutine;

    private void Start()
    {
        _Player.IsDead.Subscribe(x =>
            {
                if (x)
                {
                    StartCoroutine(BattleEnding(false));
                }
            });
        foreach (var monster in _Monsters)
        {
            monster.IsDead.Subscribe(x =>
                {
                    if (x)
                    {
                        _DeadCount += 1;
                    }
                    // Checked on every emission, not only on deaths, so the ending starts on the
                    // emission that brings the count up to the array length.
                    if (_DeadCount == _Monsters.Length)
                    {
                        StartCoroutine(BattleEnding(true));
                    }
                });
        }

        _BattleRoutine = BattleTest();
        StartCoroutine(_BattleRoutine);
    }

    private IEnumerator BattleTest()
    {
        EventManager.Instance.TriggerEvent(new StartFadeEvent(ScreenFader.State.FadeIn));
        yield return new WaitForSeconds(5f);

        var currentIndex = 0;
        // Round-robin over the monsters forever. Null entries are skipped with no random delay,
        // but each step still waits one frame.
        for (; ; )
        {
            if (_Monsters[currentIndex] != null)
            {
                _Monsters[currentIndex].DoMotion("Monster Attack");
                // Draws a random pause between _ActionDelays.x and _ActionDelays.y seconds, 1 to 3
                // by default, before the next monster acts.
                var nextDuration = Random.Range(_ActionDelays.x, _ActionDelays.y);
                yield return new WaitForSeconds(nextDuration);
            }
            currentIndex += 1;
            if (currentIndex == _Monsters.Length)
            {
                currentIndex = 0;
            }
            yield return null;
        }
    }

    private IEnumerator BattleEnding(bool win)
    {
        // Stops the attack loop first, so no monster acts during the 5-second fade-out before the
        // scene reloads.
        StopCoroutine(_BattleRoutine);
        EventManager.Instance.TriggerEvent(new StartFadeEvent(ScreenFader.State.FadeOut));
        yield return new WaitForSeconds(5f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
