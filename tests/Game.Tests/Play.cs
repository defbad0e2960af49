using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the example host does: the menu scene first, then typed commands.
/// </summary>
static class Play
{
    /// <summary>Starts from the menu; a match then starts at that level, past the tutorial unless asked.</summary>
    public static void Menu(int level = 0, bool tutorialDone = true)
    {
        Commands.Start();
        PlayerPrefs.SetInt("LevelIndex", level);
        if (tutorialDone) PlayerData.Instance.TutorialDone = 1;
    }

    public static string[] Run(params string[] lines) => lines.Select(Commands.Execute).Where(o => o != null).ToArray();

    public static T Get<T>(string path) => Commands.Find(path).GetComponent<T>();
}
