/*
 * Points this object at a serialized target with a full LookAt, which may pitch it up or down. It
 * does so once in Start and, when _AlwaysLookUp is set, again every frame through an endless
 * coroutine.
 */
using System.Collections;
using UnityEngine;

public class LookAtTarget : MonoBehaviour
{
    [SerializeField] protected Transform _Target;
    [SerializeField] protected bool _AlwaysLookUp;
    protected Transform _Transform;

    // Start is called before the first frame update
    void Start()
    {
        _Transform = transform;
        _Transform.LookAt(_Target);
        if (_AlwaysLookUp)
        {
            StartCoroutine(LookUpRoutine());
        }
    }

    private IEnumerator LookUpRoutine()
    {
        while (true)
        {
            _Transform.LookAt(_Target);
            yield return null;
        }
    }
}
