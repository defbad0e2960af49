/*
 * Registers the most recently awakened instance as a static singleton, then runs the base Window's
 * Awake.
 */
using UnityEngine;

public class InstructionsWindow : Window
{
    public static InstructionsWindow Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        base.Awake();
    }
}
