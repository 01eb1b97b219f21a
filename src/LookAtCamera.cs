/*
 * Turns this object to face the main camera around the vertical axis only. It does so once on
 * enable and on Start, every frame while _AlwaysLookUp is set, and on each LookAtCameraManualEvent
 * while enabled. The event listener and the repeating coroutine are set up in OnEnable and torn
 * down in OnDisable.
 */
using System.Collections;
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    private Transform _Target;
    [SerializeField] protected bool _AlwaysLookUp;
    protected Transform _Transform;
    Coroutine _LookUpRoutine;

    // Start is called before the first frame update
    void Start()
    {
        _Target = Camera.main.transform;
        _Transform = transform;
        ManualLookUp();
    }

    private void OnLookAtCameraManualEvent(LookAtCameraManualEvent e)
    {
        ManualLookUp();
    }

    public void ManualLookUp()
    {
        var targetVector = _Target.position;
        // Moves the target point to this object's own height, so LookAt changes only the yaw and
        // the object never tilts up or down.
        targetVector.y = _Transform.position.y;
        _Transform.LookAt(targetVector);
    }

    private void OnEnable()
    {
        // Takes Camera.main again on each enable, which picks up a change of main camera.
        _Target = Camera.main.transform;
        _Transform = transform;
        ManualLookUp();
        if (_AlwaysLookUp)
        {
            // Stops any earlier loop before starting another, so only one loop runs at a time.
            if(_LookUpRoutine != null)
            {
                StopCoroutine(_LookUpRoutine);
            }
            _LookUpRoutine = StartCoroutine(LookUpRoutine());
        }

        // The listener is added only when an EventManager exists, and removed on disable the same
        // way, so manual events reach only enabled objects.
        if (EventManager.Instance != null)
        {
            EventManager.Instance.AddListener<LookAtCameraManualEvent>(OnLookAtCameraManualEvent);
        }
    }

    private void OnDisable()
    {
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<LookAtCameraManualEvent>(OnLookAtCameraManualEvent);
        }

        if(_LookUpRoutine != null)
        {
            StopCoroutine(_LookUpRoutine);
        }
    }

    private IEnumerator LookUpRoutine()
    {
        while (true)
        {
            var targetVector = _Target.position;
            targetVector.y = _Transform.position.y;

            _Transform.LookAt(targetVector);
            yield return null;
        }
    }
}
