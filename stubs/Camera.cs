// Stand-in for UnityEngine.Camera (orthographic projection from the camera's transform and the screen
// size) and RectTransformUtility.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main => EngineHost.Objects.Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public float aspect => (float)Screen.width / Screen.height;

        Vector3 ViewToWorld(float vx, float vy, float distance) =>
            transform.position + transform.rotation * new Vector3((vx - 0.5f) * 2f * orthographicSize * aspect, (vy - 0.5f) * 2f * orthographicSize, distance);

        /// <summary>Screen pixels to world; z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewToWorld(position.x / Screen.width, position.y / Screen.height, position.z);

        public Vector3 ViewportToWorldPoint(Vector3 position) => ViewToWorld(position.x, position.y, position.z);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (2f * orthographicSize * aspect) + 0.5f) * Screen.width, (local.y / (2f * orthographicSize) + 0.5f) * Screen.height, local.z);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>Whether the point lies in the sizeDelta rect around the RectTransform's position, in screen pixels.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Vector2 centre = rect.position;
            var size = Vector3.Scale(rect.sizeDelta, rect.lossyScale);
            return Mathf.Abs(screenPoint.x - centre.x) <= size.x / 2f && Mathf.Abs(screenPoint.y - centre.y) <= size.y / 2f;
        }
    }
}
