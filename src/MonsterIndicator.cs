/*
 * Blinks two warning images while their lists of attacking objects are not empty. Each list has
 * its own endless coroutine, started in Start. Other code adds to AttackingMedusa and
 * AttackingHit. The coroutines remove entries whose objects have been destroyed, so an indicator
 * stops once every attacker in its list is gone.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

public class MonsterIndicator : MonoBehaviour
{
    public Image MedusaIndicator;
    public Image HitIndicator;
    public List<GameObject> AttackingMedusa = new List<GameObject>();
    public List<GameObject> AttackingHit = new List<GameObject>();
    Coroutine _MedusaBlinkingRoutine;
    Coroutine _HitBlinkingRoutine;

    // Start is called before the first frame update
    void Start()
    {
        // 0.1 s on and 0.1 s off, so each blink cycle takes about 0.2 s plus a frame.
        StartCoroutine(BlinkingMedusa(0.1f));
        StartCoroutine(BlinkingHit(0.1f));
    }

    // Update is called once per frame
    void Update()
    {

    }

    private IEnumerator BlinkingMedusa(float waitTime)
    {
        for(;;)
        {
            if(AttackingMedusa.Count>0)
            {
                MedusaIndicator.gameObject.SetActive(true);
                // The image can stay on for the 0.1 s wait even if the list empties during it.
                yield return new WaitForSeconds(waitTime);
                MedusaIndicator.gameObject.SetActive(false);
                yield return new WaitForSeconds(waitTime);
            }
            yield return null;
            // Walks backward, so RemoveAt does not shift entries that have not been checked yet. A
            // destroyed GameObject compares equal to null here, so destroyed attackers are
            // dropped.
            for(int i = AttackingMedusa.Count - 1; i >= 0; --i)
            {
                if (AttackingMedusa[i] == null)
                    AttackingMedusa.RemoveAt(i);
            }
        }
    }

    private IEnumerator BlinkingHit(float waitTime)
    {
        for (;;)
        {
            if (AttackingHit.Count > 0)
            {
                HitIndicator.gameObject.SetActive(true);
                yield return new WaitForSeconds(waitTime);
                HitIndicator.gameObject.SetActive(false);
                yield return new WaitForSeconds(waitTime);
            }
            yield return null;
            // Same cleanup as the Medusa list: destroyed attackers are removed, back to front,
            // after each pass.
            for (int i = AttackingHit.Count - 1; i >= 0; --i)
            {
                if (AttackingHit[i] == null)
                    AttackingHit.RemoveAt(i);
            }
        }
    }
}
