/*
 * Helpers that replace one coordinate of a position while keeping the others. SetY works on the
 * world position; the other setters work on the local or anchored position. ToAbsolute takes each
 * component's absolute value.
 */
using UnityEngine;

public static class VectorExtensions
{
    public static void SetAnchoredY(this RectTransform rectTransform, float y)
    {
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, y);
    }

    public static void SetLocalX(this Transform transform, float x)
    {
        // localPosition hands back a copy of the struct, so the copy is changed and then assigned
        // back; writing to transform.localPosition.x directly does not compile.
        Vector3 pos = transform.localPosition;
        pos.x = x;
        transform.localPosition = pos;
    }

    public static void SetY(this Transform transform, float y)
    {
        Vector3 pos = transform.position;
        pos.y = y;
        transform.position = pos;
    }

    public static void SetLocalZ(this Transform transform, float z)
    {
        Vector3 pos = transform.localPosition;
        pos.z = z;
        transform.localPosition = pos;
    }

    /// <summary>
    /// For example, (-2, 3) becomes (2, 3).
    /// </summary>
    public static Vector2 ToAbsolute(this Vector2 vector)
    {
        return new Vector2(Mathf.Abs(vector.x), Mathf.Abs(vector.y));
    }
}
