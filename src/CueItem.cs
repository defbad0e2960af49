using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CueItem : MonoBehaviour
{
}
