/*
 * Supplies a frame delta measured with Time.realtimeSinceStartup, so it does not change with
 * Time.timeScale. It also supplies a wait coroutine built on that delta. The instance is created
 * on first access as a new GameObject carrying this component. deltaTime is 0 until that
 * component's first Update.
 */
using System.Collections;
using UnityEngine;

public class IndieTime : MonoBehaviour
{
    private static IndieTime _Instance = null;
    public static IndieTime Instance
    {
        get
        {
            if (_Instance == null)
            {
                var go = new GameObject();
                go.name = "IndieTime";
                _Instance = go.AddComponent<IndieTime>();
            }
            return _Instance;
        }
    }

    public float deltaTime { get; private set; }
    private float previoustimeSinceStartup;

    private void Start()
    {
        // Seeds the previous timestamp, so the first Update's delta covers only the time since
        // Start, not the whole time since startup.
        previoustimeSinceStartup = Time.realtimeSinceStartup;
    }

    private void Update()
    {
        var currenttimeSinceStartup = Time.realtimeSinceStartup;
        deltaTime = currenttimeSinceStartup - previoustimeSinceStartup;
        previoustimeSinceStartup = currenttimeSinceStartup;
    }

    /// <summary>
    /// Adds up real frame deltas after each frame's yield. For example, with time 0.5 and frames of
    /// 0.2 s, the sum goes 0.2, 0.4, 0.6 over three frames. The loop then exits and the final yield
    /// waits one more frame.
    /// </summary>
    public IEnumerator WaitForSeconds(float time)
    {
        var elapsedTime = 0f;
        while (elapsedTime < time)
        {
            yield return null;
            elapsedTime += deltaTime;
        }
        yield return null;
    }
}
