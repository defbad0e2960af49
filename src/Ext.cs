/*
 * Converts single screen coordinates to world x or y through a cached main camera. Init must run
 * first. Points are taken at depth 0, which suits an orthographic camera.
 */
using UnityEngine;

public static class Ext
{
    public static Camera cam;

    public static void Init()
    {
        cam = Camera.main;
    }

    public static float ScreenToWorldX(float x)
    {
        return cam.ScreenToWorldPoint(new Vector2(x, 0)).x;
    }

    public static float ScreenToWorldY(float y)
    {
        return cam.ScreenToWorldPoint(new Vector2(0, y)).y;
    }
}
