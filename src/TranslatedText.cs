using UnityEngine;

/// <summary>
/// Marks a text for LanguageManager to collect.
/// </summary>
public class TranslatedText : MonoBehaviour
{
}
