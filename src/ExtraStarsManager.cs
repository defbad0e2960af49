/*
 * A singleton that exposes its first child as the star object. Awake throws when there are no
 * children.
 */
using UnityEngine;

public class ExtraStarsManager : MonoBehaviour
{
    [HideInInspector] public GameObject star;

    public static ExtraStarsManager Instance { get; private set; }
    private void Awake()
    {
        Instance = this;
        star = transform.GetChild(0).gameObject;
    }

}
