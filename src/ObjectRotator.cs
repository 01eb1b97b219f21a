using UnityEngine;

public class ObjectRotator : MonoBehaviour
{
    public Vector3 Speed;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Speed is degrees per second on each axis. Multiplying by deltaTime makes the rotation
        // frame-rate independent.
        transform.Rotate(Speed * Time.deltaTime);
    }
}
