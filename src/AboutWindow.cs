/*
 * Registers the most recently awakened instance as a static singleton, then runs the base Window's
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class AboutWindow : Window
{
    public static AboutWindow Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        base.Awake();
    }
}
