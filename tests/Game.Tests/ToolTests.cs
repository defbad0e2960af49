/*
 * Tests the editor tools, which are reached through SendMessage or through commands on the level
 * and player data objects, and a few static helpers. Each test starts from Play.Menu or
 * Play.Match, so the menu scene and the reset state come first. The tests check files on disk,
 * level data, pot types, quest status and timing.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The editor tools, called as the editor calls them, and the helpers.</summary>
public class ToolTests
{
    [Fact]
    public void LevelCopy_SavesAndLoadsTheLevels()
    {
        Play.Menu();
        // Saved in edit mode: the scene is built, nothing has started.
        EngineHost.LoadScene(1);
        var levels = Commands.Find("LevelEditorData");
        levels.SendMessage("Save");
        string json = File.ReadAllText("Assets/Resources/LevelCopy.json");
        // The JSON is checked as one exact substring, so field order and number format both
        // matter.
        Assert.Contains("\"tries\":3,\"potTypes\":[2,1,3,0,0,0],\"starsScores\":{\"firstStar\":150,\"secondStar\":300,\"thirdStar\":400},\"whiteBallPos\":{\"x\":-3.25,\"y\":-0.66}", json);

        // In play only one level is left; new children get their LevelData back from the file.
        EngineHost.Frame();
        // Two frames let play start, which leaves a single level under the object.
        EngineHost.Frame();
        for (int i = 0; i < 3; i++) new GameObject("New" + i).transform.SetParent(levels.transform);
        levels.SendMessage("Load");
        var loaded = levels.GetComponentsInChildren<LevelData>();
        // Loading fills the three new children from the file as well, which gives four LevelData
        // in total.
        Assert.Equal(new[] { 3, 3, 3, 4 }, loaded.Select(l => l.tries));
        Assert.Equal(new[] { 0, 0, 0, 0, 1, 0 }, loaded[2].potTypes);
        Assert.Equal(new Vector2(-2.75f, -0.66f), loaded[3].whiteBallPos);
        Assert.Equal(300, loaded[3].starsScores.secondStar);
    }

    [Fact]
    public void IncrementPotType_CyclesThroughZeroToSeven()
    {
        Play.Match(level: 3);
        // One call moves pot 2 to type 5; three more calls give 6, then 7, then wrap to 0.
        Play.Run("Level3 IncrementPotType 2");
        Assert.Equal(5, GameManager.Instance.pots[2].type);
        for (int i = 0; i < 3; i++) Play.Run("Level3 IncrementPotType 2");
        // The wrap is stored in the level data as well as on the pot.
        Assert.Equal(0, GameManager.Instance.currentLevel.potTypes[2]);
        Assert.Equal(0, GameManager.Instance.pots[2].type);
    }

    [Fact]
    public void DataTools_ResetDataAndForceExpireQuests()
    {
        Play.Menu();
        PlayerData.Instance.SetQuestStatus(1, 2);
        Play.Run("PlayerData ForceExpireQuests");
        Assert.Equal(0, PlayerData.Instance.GetQuestStatus(1));
        Assert.True(Play.Active("Quest1/ChangeIn"));

        Play.Run("PlayerData ResetData");
        // ResetData removes the token, so the next launch wipes the saved data.
        Assert.False(PlayerPrefs.HasKey("ResetToken_23"));
    }

    [Fact]
    public void Helpers_BallNamesScreenToWorldDelayedCallAndSound()
    {
        Assert.Equal("Ball Yellow Striped", GameStrings.BallTagsToNames["Ball9"]);
        Assert.Equal("Ball Black ", GameStrings.BallTagsToNames["Ball8"]);

        Play.Match();
        Ext.Init();
        // With Ext.Init run in the match, screen x 1080 maps to world x 7.25, and screen y 0 maps
        // to world y -12.89.
        Assert.Equal(7.25f, Ext.ScreenToWorldX(1080), 3);
        Assert.Equal(-12.89f, Ext.ScreenToWorldY(0), 2);

        bool called = false;
        DelayedCall.Call(() => called = true, 0.5f);
        // At 0.4 seconds the 0.5-second call has not fired yet; by 0.6 seconds it has.
        Play.Run("wait 0.4");
        Assert.False(called);
        Play.Run("wait 0.2");
        Assert.True(called);

        var source = Play.Get<AudioSource>("Pot0");
        var clip = AudioClip.Create("Test", 441, 1, 44100, false);
        source.PlaySound(clip);
        AudioManager.Instance.SoundEnabled = false;
        source.PlaySound(clip);
        // The second call, made with sound turned off, is not recorded, so the clip appears only
        // once.
        Assert.Equal(new[] { clip }, source.played);
    }
}
