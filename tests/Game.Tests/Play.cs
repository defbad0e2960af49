using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the example host does: the menu scene first, then typed commands.
/// </summary>
static class Play
{
    /// <summary>Pulls the power slider 2.2 units down and lets go.</summary>
    public static readonly string[] Shot = { "mouse 1000 364", "PowerSlider OnMouseDown", "mouse 1000 200", "wait 0.2", "PowerSlider OnMouseUp" };

    /// <summary>Starts from the menu; a match then starts at that level, past the tutorial unless asked.</summary>
    public static void Menu(int level = 0, bool tutorialDone = true)
    {
        // The game's statics start as in a new process.
        Onboarding.running = false;
        GameManager.gameRunning = false;
        Commands.Start();
        PlayerPrefs.SetInt("LevelIndex", level);
        if (tutorialDone) PlayerData.Instance.TutorialDone = 1;
    }

    /// <summary>The match at that level, once the balls have settled.</summary>
    public static void Match(int level = 0, bool tutorialDone = true)
    {
        Menu(level, tutorialDone);
        Run("PlayButton OnPointerClick", "wait 2.5");
    }

    public static string[] Run(params string[] lines) => lines.Select(Commands.Execute).Where(o => o != null).ToArray();

    public static void Shoot() => Run(Shot);

    public static T Get<T>(string path) => Commands.Find(path).GetComponent<T>();

    public static bool Active(string path) => Commands.Find(path).activeSelf;

    /// <summary>A private field, read as the inspector would show it.</summary>
    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
}
