/*
 * Each frame pins this object to its parent's x and y at z -1 and clears any world rotation.
 */
using UnityEngine;

public class BallMoveCross : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        transform.position = new Vector3(transform.parent.position.x, transform.parent.position.y, -1);
        transform.eulerAngles = Vector3.zero;
    }
}
