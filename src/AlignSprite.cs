/*
 * Each frame, in edit mode as well as play mode, moves this object to the main camera's viewport
 * point given by pivot, flattened to z 0; (0.5, 0.5) is the screen centre.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AlignSprite : MonoBehaviour
{
    public Vector2 pivot;
    Camera camera;

    void Awake()
    {
        camera = Camera.main;
    }

    void Update()
    {
        Vector3 pos = camera.ViewportToWorldPoint(pivot);
        pos.z = 0;
        transform.position = pos;
    }
}
