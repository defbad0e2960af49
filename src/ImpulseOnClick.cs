/*
 * A click on its collider pushes the object with a fixed impulse of 100 along +x.
 */
using UnityEngine;

public class ImpulseOnClick : MonoBehaviour
{
    void OnMouseDown()
    {
        if (!enabled) return;
        GetComponent<Rigidbody>().AddForceAtPosition(new Vector3(100, 0, 0), transform.position, ForceMode.Impulse);
    }

    void Start()
    {
        
    }
}
