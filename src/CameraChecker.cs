/*
 * Records what a VR gaze raycaster is hitting and which objects are inside one camera. Raycaster
 * hit and miss callbacks set or clear ObjectTargeted. InsideCameraEvent messages with a matching
 * camera ID add objects to ObjectsInside or remove them. Other code reads both through the public
 * getters.
 */
using System.Collections.Generic;
using UnityEngine;
using VRStandardAssets.Utils;

public class CameraChecker : MonoBehaviour
{
    [SerializeField, Header("ID")] protected string _CameraID;
    [SerializeField, Header("Setup")] protected VREyeRaycaster _VREyeRaycaster;
    [SerializeField, Header("Runtime Objects")] protected GameObject _ObjectTargeted;
    [SerializeField] protected List<GameObject> _ObjectsInside = new List<GameObject>();

    public GameObject ObjectTargeted { get { return _ObjectTargeted; } }
    public List<GameObject> ObjectsInside { get { return _ObjectsInside; } }

    void Start()
    {
        _VREyeRaycaster.OnRaycastHit += OnRaycastHit;
        _VREyeRaycaster.OnRaycastNull += OnRaycastNull;
        EventManager.Instance.AddListener<InsideCameraEvent>(OnInsideCameraEvent);
    }

    private void OnRaycastHit(RaycastHit obj)
    {
        _ObjectTargeted = obj.transform.gameObject;
    }

    private void OnRaycastNull()
    {
        // Clears the target when the gaze ray hits nothing, so a stale object is not reported as
        // targeted.
        _ObjectTargeted = null;
    }

    private void OnInsideCameraEvent(InsideCameraEvent e)
    {
        // Events for other camera IDs are ignored, so several checkers can share one event
        // channel.
        if (e.CameraID.Equals(_CameraID))
        {
            if (e.Inside)
            {
                _ObjectsInside.Add(e.CameraObject);
            }
            else
            {
                // List.Remove takes out only the first matching entry and does nothing if the
                // object is absent.
                _ObjectsInside.Remove(e.CameraObject);
            }
        }
    }
}
