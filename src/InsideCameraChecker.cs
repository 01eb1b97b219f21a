/*
 * Reports when this object's collider enters or leaves a camera's view. Each frame, Update tests
 * the collider bounds against the camera's frustum planes and compares the result with _Inside.
 * Only a change queues an InsideCameraEvent carrying _CameraID, through InsideCamera or
 * OutsideCamera. A CameraChecker with the same ID keeps its list in step with these events.
 */
using UnityEngine;

public static class RendererExtensions
{
    public static bool IsVisibleFrom(this Renderer renderer, Camera camera, Collider collider)
    {
        var planes = GeometryUtility.CalculateFrustumPlanes(camera);
        // Tests the collider's axis-aligned bounds, so an object counts as inside when any part of
        // its box touches the frustum, even if the mesh itself is hidden.
        return GeometryUtility.TestPlanesAABB(planes, collider.bounds);
    }
}

public class InsideCameraChecker : MonoBehaviour
{
    [SerializeField] protected string _CameraID;
    [SerializeField] protected Camera _Camera;
    protected Renderer _Renderer;
    protected Collider _Collider;
    protected bool _Inside;

    // Start is called before the first frame update
    void Start()
    {
        _Renderer = GetComponent<Renderer>();
        _Collider = GetComponent<Collider>();

        // Uses the main camera when none is assigned in the inspector.
        if (_Camera == null)
        {
            _Camera = Camera.main;
        }
    }

    private void OnDestroy()
    {
        // Sends an outside event on destruction, so listeners drop this object. This happens
        // whether or not it was inside.
        OutsideCamera();
    }

    private void InsideCamera()
    {
        if (EventManager.Instance != null)
        {
            // The event is skipped if no EventManager exists, but _Inside is still updated, so the
            // event is not retried.
            EventManager.Instance.QueueEvent(new InsideCameraEvent(_CameraID, gameObject, true));
        }
        _Inside = true;
    }

    private void OutsideCamera()
    {
        if (EventManager.Instance != null)
        {
            EventManager.Instance.QueueEvent(new InsideCameraEvent(_CameraID, gameObject, false));
        }
        _Inside = false;
    }

    // Update is called once per frame
    void Update()
    {
        // With no camera, no events are sent and the inside state stays as it was.
        if (_Camera == null)
        {
            return;
        }

        var inside = _Renderer.IsVisibleFrom(_Camera, _Collider);

        if (inside && !_Inside)
        {
            InsideCamera();
        }
        else if (!inside && _Inside)
        {
            OutsideCamera();
        }
    }
}
