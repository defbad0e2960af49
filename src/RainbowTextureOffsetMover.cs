/*
 * Scrolls the main texture vertically at one unit per second of scaled time, with x held at 1. It
 * works on this renderer's own material instance, so other objects sharing the material are
 * unaffected.
 */
using UnityEngine;
using UnityEngine.UI;

public class RainbowTextureOffsetMover : MonoBehaviour
{

    Material material;
    float currentOffset;

    private void Awake()
    {
        material = GetComponent<Renderer>().material;
    }

    void Update()
    {
        currentOffset += Time.deltaTime;
        material.SetTextureOffset("_MainTex", new Vector2(1, currentOffset));
    }
}
