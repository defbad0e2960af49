/*
 * Publishes itself as the static Instance, then runs Window's Awake.
 */
using UnityEngine;

public class SettingsWindow : Window
{
    public static SettingsWindow Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        base.Awake();
    }
}
