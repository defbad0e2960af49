using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
    [Fact]
    public void G1_StartLevel_LoadsTheSavedLevel()
    {
        Play.Menu(level: 1);
        Play.Run("scene 1", "wait 0.1");

        var game = GameManager.Instance;
        Assert.Equal(1, game.currentLevelIndex);
        Assert.Equal(1, Commands.Find("LevelEditorData").transform.childCount);
        Assert.Equal(new Vector3(-3.25f, -0.66f, 0), game.whiteBall.transform.position);
        // Pot 2's colour 3 takes its striped variant, since the level holds Ball10.
        Assert.Equal(new[] { 2, 1, 11, 0, 0, 0 }, game.pots.Select(p => p.type));
        Assert.Equal(3, game.triesLeft);
        Assert.Equal("Table1", Play.Get<SpriteRenderer>("TableSurface").sprite.name);
        Assert.True(game.hasCueInHand);
        Assert.Empty(EngineHost.Exceptions);
    }
}
