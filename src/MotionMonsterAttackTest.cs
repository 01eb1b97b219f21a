/*
 * Makes one monster play its "Monster Attack" motion every 5 seconds forever, starting 2 seconds
 * after Start.
 */
using System.Collections;
using UnityEngine;

public class MotionMonsterAttackTest : MonoBehaviour
{
    [SerializeField] protected MonsterController _MonsterController;

    private void Start()
    {
        StartCoroutine(AttackTest());
    }

    private IEnumerator AttackTest()
    {
        // The 2-second wait comes before the first attack only, not between attacks.
        yield return new WaitForSeconds(2f);
        for (; ; )
        {
            _MonsterController.DoMotion("Monster Attack");
            yield return new WaitForSeconds(5f);
        }
    }
}
