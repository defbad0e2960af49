/*
 * Forwards mouse press, drag and release on this object's collider to the Ball on this object or a
 * parent.
 */
using UnityEngine;

public class BallGrab : MonoBehaviour
{
    Ball ball;
    void Awake()
    {
        ball = GetComponentInParent<Ball>();
    }

    private void OnMouseDown()
    {
        ball.OnMouseDown();
    }

    private void OnMouseDrag()
    {
        ball.Drag();
    }

    private void OnMouseUp()
    {
        ball.OnMouseUp();
    }

}
