using UnityEngine;

/// <summary>
/// Holds the levels as its children, in level order.
/// </summary>
public class LevelEditorData : MonoBehaviour
{
}
