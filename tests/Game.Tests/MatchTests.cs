using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The match, played as the example host plays it.</summary>
public class MatchTests
{
    static GameManager Game => GameManager.Instance;

    [Fact]
    public void StartLevel_LoadsTheSavedLevel()
    {
        Play.Menu(level: 1);
        Play.Run("PlayButton OnPointerClick", "wait 0.1");

        Assert.Equal(1, Game.currentLevelIndex);
        Assert.Equal(1, Commands.Find("LevelEditorData").transform.childCount);
        Assert.Equal(new Vector3(-3.25f, -0.66f, 0), Game.whiteBall.transform.position);
        // Pot 2's colour 3 takes its striped variant, since the level holds Ball10.
        Assert.Equal(new[] { 2, 1, 11, 0, 0, 0 }, Game.pots.Select(p => p.type));
        Assert.Equal(3, Game.triesLeft);
        Assert.Equal("Table1", Play.Get<SpriteRenderer>("TableSurface").sprite.name);
        Assert.False(Play.Get<Button>("QuestsButton").interactable);
        Assert.True(Game.hasCueInHand);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Tutorial_TheFirstShotEndsItForGood()
    {
        Play.Match(tutorialDone: false);
        Assert.True(Tutorial.Instance.tutorialRunning);
        Assert.False(Game.topBarCG.interactable);
        // The locked top bar refuses its buttons.
        Play.Run("PauseButton OnPointerClick");
        Assert.False(PauseMenu.Instance.opened);

        Play.Shoot();

        Assert.False(Tutorial.Instance.tutorialRunning);
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialDone"));
        Assert.True(Game.topBarCG.interactable);
        Assert.False(Play.Active("Tutorial"));
    }

    [Fact]
    public void Aim_GuideLinesFollowTheSphereCast()
    {
        Play.Match();
        var cue = CueController.Instance;
        Assert.Equal("Ball1", cue.aimingAtBall.name);
        // The ghost ball touches Ball1 (centre x 1, radii 0.25 each), and Ball1 would run straight on.
        Assert.Equal(0.5f, Play.Get<LineRenderer>("Line").GetPosition(1).x, 3);
        Assert.Equal(new Vector3(1, 0, 0), cue.bounceDirection.Value.normalized);
        Assert.True(Play.Get<LineRenderer>("Line3").enabled);

        // A tap up and to the left points the cue at the top cushion: the line bounces back down.
        Play.Run("mouse 300 1500 down", "mouse 300 1500 up", "wait 0.2");
        Assert.Null(cue.bounceDirection);
        Assert.True(cue.bumperBounceDirection.Value.y < -0.9f);
        Assert.False(Play.Get<LineRenderer>("Line3").enabled);
    }

    [Fact]
    public void Aiming_DragFineRotationNearestBallAndWrongBallMark()
    {
        Play.Match(level: 1);
        var holder = CueController.Instance.cueHolder.transform;
        Assert.Equal(180f, holder.eulerAngles.z, 2);

        // Dragging right above the ball turns the cue clockwise, 0.6 degrees per 0.1 x pixels; the
        // first frame of a touch does not count.
        Play.Run("mouse 540 1200 down", "mouse 640 1200", "mouse 740 1200", "mouse 840 1200", "wait 1", "mouse 840 1200 up", "wait 1");
        Assert.Equal(168f, holder.eulerAngles.z, 2);

        // The fine-rotation control: 100 pixels up is 1.343 world units, times its speed of 10.
        Play.Run("mouse 100 200", "SmoothRotation OnMouseDown", "mouse 100 300", "SmoothRotation OnMouseUp", "wait 1");
        Assert.Equal(181.43f, holder.eulerAngles.z, 1);

        // A tap on the 8 ball while others remain shows the wrong-ball mark.
        Play.Run("mouse 801 811 down", "mouse 801 811 up", "wait 0.1");
        Assert.Equal("Ball8", CueController.Instance.aimingAtBall.name);
        Assert.True(Play.Active("WrongBallIndicator"));

        // After a turn the cue aims at the nearest ball left: Ball10 once Ball1 is potted, however
        // far Ball10 has rolled round.
        Play.Shoot();
        Commands.Find("Ball10").transform.rotation = Quaternion.Euler(0, 0, 90);
        Play.Run("Ball1 OnTriggerEnter Pot0", "wait 1.5");
        Assert.Equal(193.15f, holder.eulerAngles.z, 1);
    }

    [Fact]
    public void Shoot_PullingAndReleasingStrikesAlongTheCue()
    {
        Play.Match();
        // Released with no pull: no shot, no try spent.
        Play.Run("mouse 1000 364", "PowerSlider OnMouseDown", "wait 0.1", "PowerSlider OnMouseUp");
        Assert.Equal(3, Game.triesLeft);
        Assert.True(Game.hasCueInHand);

        Play.Run("PowerSlider OnMouseDown", "mouse 1000 200", "wait 0.2");
        float steps = ShotPowerScript.Instance.steps;
        Assert.Equal(72.66f, steps, 1);
        Assert.Contains(Play.Get<ShotPowerScript>("PowerSlider").GetComponents<AudioSource>(), s => s.played.Count > 0);

        Play.Run("PowerSlider OnMouseUp");
        Assert.Equal(2, Game.triesLeft);
        Assert.False(Game.hasCueInHand);
        Assert.False(CueController.Instance.cueHolder.activeSelf);
        // The first cue's force is 3: (steps + 3) * 0.011 * 1.15 along the cue (+x).
        Assert.Equal((steps + 3) * 0.011f * 1.15f, Game.whiteBall.GetComponent<Rigidbody>().velocity.x, 3);
        Assert.Equal("Strike", Game.whiteBall.GetComponents<AudioSource>().Last().played.Single().name);

        // The stop check ends the turn by itself once the balls rest.
        Play.Run("wait 1.5");
        Assert.True(Game.hasCueInHand);
        Assert.False(Game.ballsInMovement);
    }

    [Fact]
    public void PotsAndContacts()
    {
        Play.Match(level: 1);
        PlayerPrefs.SetInt("Quest1", 101);
        Play.Shoot();

        // The first contact with the white ball follows the aimed line at the ball's speed.
        var ball1 = Play.Get<Ball>("Ball1");
        ball1.rb.velocity = new Vector3(0, 3, 0);
        Play.Run("Ball1 OnCollisionEnter WhiteBall");
        Assert.Equal(new Vector3(3, 0, 0), ball1.rb.velocity);
        Assert.True(CueController.Instance.hitFirstBall);

        // A wrong pocket puts the ball back where it rested.
        Play.Run("Ball1 OnTriggerEnter Pot2");
        Assert.False(ball1.poted);
        Assert.Equal(new Vector3(2, -0.66f, 0), ball1.transform.position);

        // Ball10 hits a cushion and Ball1, then drops into its striped pocket: quest 101 completes.
        Play.Run("Ball10 OnCollisionEnter BumperTop", "Ball10 OnCollisionEnter Ball1");
        Play.Get<Ball>("Ball10").rb.velocity = new Vector3(5, 0, 0);
        Play.Run("Ball10 OnTriggerEnter Pot2");
        Assert.True(Play.Get<Ball>("Ball10").poted);
        Assert.Equal(100, GameProgressBar.Instance.score);
        Assert.Equal(1, PlayerPrefs.GetInt("QuestStatus1"));
        Assert.Equal(Game.clip_ball_bumper_1, Play.Get<AudioSource>("Ball10").played.First());
        // Pot sounds by speed: Ball1 came to rest, Ball10 ran at 5.
        Assert.Equal(new[] { Game.clip_pot_1, Game.clip_pot_2 }, Game.pots[2].audioSource.played);

        // The white ball costs a try, and shows its hint the first time.
        Play.Run("WhiteBall OnTriggerEnter Pot3");
        Assert.True(Game.needToSpawnWhiteBall);
        Assert.True(Onboarding.Instance.opened);

        // The 8 ball while others remain loses.
        Play.Run("Ball8 OnTriggerEnter Pot4");
        Assert.True(Game.blackBallPotted);
        Assert.True(ResultWindow.Instance.opened);
        Assert.True(Play.Active("ResultWindow/Lost"));
    }

    [Fact]
    public void EndOfTurn_MultiplierGrowsWithThePottedBalls()
    {
        Play.Match(level: 1);
        Play.Shoot();
        Play.Run("Ball1 OnTriggerEnter Pot0", "wait 1.5");

        Assert.True(Game.hasCueInHand);
        Assert.False(Game.checkForBallsMoving);
        Assert.Equal(1, Play.Field<int>(Game, "currentMultiplierIndex"));
        Assert.Equal("MultiplierFlashLong0", Play.Get<Animation>("MultiplierText").lastPlayed);

        // Ball10 now scores at x2.
        Play.Run("Fade OnPointerClick");
        Play.Shoot();
        Play.Run("Ball10 OnTriggerEnter Pot2");
        Assert.Equal(300, GameProgressBar.Instance.score);
    }

    [Fact]
    public void MultiplierSteps_ScoreCapAndStars()
    {
        Play.Match(level: 3);
        Play.Run("Fade OnPointerClick");
        Play.Shoot();
        Play.Run("wait 1.5");
        Assert.Equal(0, Play.Field<int>(Game, "currentMultiplierIndex"));
        Assert.True(Game.anyShotMissed);

        Play.Shoot();
        Play.Run("Ball3 OnTriggerEnter Pot2", "wait 1.5");
        Assert.Equal(1, Play.Field<int>(Game, "currentMultiplierIndex"));

        // Two more at x2 would make 500: the score stops at twoStarsScore (300), the index at 2 (x4).
        Play.Shoot();
        Play.Run("Ball4 OnTriggerEnter Pot5", "Ball8 OnTriggerEnter Pot0", "wait 1.5");
        Assert.Equal(2, Play.Field<int>(Game, "currentMultiplierIndex"));
        Assert.Equal(2, GameProgressBar.Instance.GetEarnedStarsCount());
        Assert.Equal(3, GameProgressBar.Instance.GetEarnedStarsCount(true));

        // A gain after the extra star keeps the third star.
        GameProgressBar.Instance.AddExtraStar();
        Assert.Equal(0, GameProgressBar.Instance.AddScore(100));
        Assert.Equal(3, GameProgressBar.Instance.GetEarnedStarsCount());
        GameProgressBar.Instance.AddScore(-250);
        Assert.Equal(1, GameProgressBar.Instance.GetEarnedStarsCount());
    }

    [Fact]
    public void WhiteZoneFoul_UndoesTheTurn_AndBlackLastOpensEverything()
    {
        Play.Match(level: 2);
        Play.Shoot();
        Play.Run("Ball3 OnTriggerEnter Pot0", "WhiteBall OnTriggerEnter WhiteZoneArea", "wait 1.5");
        Assert.False(Play.Get<Ball>("Ball3").poted);
        Assert.Equal(0, GameProgressBar.Instance.score);

        Play.Shoot();
        Play.Run("Ball3 OnTriggerEnter Pot0", "wait 1.5");
        Assert.Equal(100, GameProgressBar.Instance.score);
        Assert.False(Play.Active("WhiteZone"));
        Assert.All(Game.pots, p => Assert.Equal(0, p.type));
    }

    [Fact]
    public void Win_SavesStarsThenShowsTheResult()
    {
        Play.Menu();
        PlayerPrefs.SetInt("LevelScore0", 1);
        PlayerPrefs.SetInt("Quest1", 121);
        Play.Run("scene 1", "wait 2.5");
        Play.Shoot();
        Play.Run("Ball1 OnTriggerEnter Pot0", "Ball2 OnTriggerEnter Pot2", "wait 1");

        // Three stars with the extra star (a try remained); two more than the level's best.
        Assert.Equal(2, PlayerData.Instance.Stars);
        Assert.Equal(3, PlayerPrefs.GetInt("LevelScore0"));
        Assert.Equal(1, PlayerPrefs.GetInt("ReachedLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("QuestStatus1"));
        Assert.Equal("FlyIn", Play.Get<Animator>("ExtraStars/Star(Clone)").currentState);
        Assert.False(ResultWindow.Instance.opened);

        Play.Run("wait 1");
        Assert.True(ResultWindow.Instance.opened);
        Assert.True(Play.Active("ResultWindow/Won"));
        Assert.Equal(300, GameProgressBar.Instance.score);

        // OK goes on to the next level.
        Play.Run("OK OnPointerClick", "wait 0.1");
        Assert.Equal(1, Game.currentLevelIndex);
    }

    [Fact]
    public void Loss_TheBackKeyPressesOkAndTheLevelIsPlayedAgain()
    {
        Play.Match(level: 1);
        Play.Shoot();
        Play.Run("Ball8 OnTriggerEnter Pot3");
        Assert.True(ResultWindow.Instance.canClose);
        Assert.True(Play.Active("ResultWindow/Lost"));

        Play.Run("key Escape", "wait 0.1");
        Assert.Equal(1, Game.currentLevelIndex);
        Assert.False(ResultWindow.Instance.opened);
        Assert.Equal(3, Game.triesLeft);
    }

    [Fact]
    public void Retry_ReloadsTheSameLevel()
    {
        Play.Match(level: 1);
        Play.Shoot();
        Play.Run("Ball1 OnTriggerEnter Pot0", "ResetButton OnPointerClick", "wait 0.1");

        Assert.Equal(1, Game.currentLevelIndex);
        Assert.Equal(0, GameProgressBar.Instance.score);
        Assert.Equal(3, Game.triesLeft);
        Assert.False(Play.Get<Ball>("Ball1").poted);
    }

    [Fact]
    public void PowerUps_MoveBallAndUnblockHoles()
    {
        Play.Match(level: 1);
        Play.Run("Powerup0 OnPointerClick");
        Assert.True(PowerupManager.Instance.active_MoveBall);
        Assert.True(Play.Active("Ball1/BallMoveCross(Clone)"));
        Assert.False(Game.hasCueInHand);

        // Dragged towards a point above the table: it heads for the table's top-left limit.
        var ball1 = Play.Get<Ball>("Ball1");
        Play.Run("mouse 540 960", "Ball1/Grab(Clone) OnMouseDown", "mouse 100 1500", "Ball1/Grab(Clone) OnMouseDrag");
        Assert.Equal(new Vector3(-6.8f, 2.3f, 0).normalized.x, ball1.rb.velocity.normalized.x, 2);
        Play.Run("Ball1/Grab(Clone) OnMouseUp");
        Assert.Equal(Ball.RESTING, ball1.rb.constraints);
        Assert.False(Play.Active("Ball1/BallMoveCross(Clone)"));
        Assert.True(Game.hasCueInHand);
        Assert.Equal(1, PlayerData.Instance.GetPowerupAmount(0));
        Assert.Equal("1", Play.Get<TMPro.TextMeshProUGUI>("Powerup0/Amount0").text);

        Play.Run("Powerup1 OnPointerClick");
        Assert.Equal(0, Game.pots[1].type);
        Play.Run("Powerup4 OnPointerClick");
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, Game.pots.Select(p => p.type));

        // The turn's end puts the pots back.
        Play.Shoot();
        Play.Run("wait 1.5");
        Assert.Equal(new[] { 2, 1, 11, 0, 0, 0 }, Game.pots.Select(p => p.type));
    }

    [Fact]
    public void PowerUpRefusals_KeepTheStock()
    {
        Play.Match(level: 1);
        // No white zones here: the button is off and a click spends nothing.
        Assert.False(Play.Get<Button>("Powerup3").interactable);
        Assert.Equal("PowerupInactive3", Play.Get<Image>("Powerup3").sprite.name);
        Play.Run("PowerupManager ClickedPowerup 3");
        Assert.Equal(2, PlayerData.Instance.GetPowerupAmount(3));

        // A power shot stays armed: the second click is refused.
        Play.Run("PowerupManager ClickedPowerup 2", "PowerupManager ClickedPowerup 2");
        Assert.Equal(13, CueController.Instance.aim);
        Assert.Equal(1, PlayerData.Instance.GetPowerupAmount(2));

        // Not while balls move, nor without stock.
        Play.Shoot();
        Play.Run("PowerupManager ClickedPowerup 1");
        Assert.Equal(1, Game.pots[1].type);
        PlayerData.Instance.SetPowerupAmount(1, 0);
        Play.Run("wait 1.5", "PowerupManager ClickedPowerup 1");
        Assert.Equal(1, Game.pots[1].type);
    }

    [Fact]
    public void Hud_StarsLinesTriesAndMultiplier()
    {
        Play.Match(level: 1);
        // firstStar 150 shows marker lines 0 to 3.
        Assert.Equal(new[] { true, true, true, true, false, false, false, false },
            Enumerable.Range(0, 8).Select(i => Play.Active("Lines/Line" + i)));
        Assert.Equal(177.84f, ((RectTransform)Game.triesText.transform).anchoredPosition.y, 1);

        Play.Shoot();
        Play.Run("Ball1 OnTriggerEnter Pot0", "wait 1.5");
        // 100 of 300 is two thirds of the first star.
        Assert.Equal(0.667f, Play.Get<Image>("ProgressBar/Star1").fillAmount, 2);
        Assert.Equal(118.56f, ((RectTransform)Game.triesText.transform).anchoredPosition.y, 1);

        Play.Run("Fade OnPointerClick", "MultiplierText Event_UpdateText");
        Assert.Equal("2x", Play.Get<TMPro.TextMeshPro>("MultiplierText").text);

        // The white ball's try flashes the counter, once its hint has been seen.
        PlayerData.Instance.SeenOnboarding_WHITE = 1;
        Play.Run("WhiteBall OnTriggerEnter Pot0");
        Assert.True(Play.Get<Animation>("TriesText").isPlaying);
    }

    [Fact]
    public void Hints_BlockAimingAndCloseOnlyWithTheFadeOn()
    {
        Play.Match(level: 3);
        Assert.True(Play.Get<Animator>("Onboarding_cross").GetBool("Visible"));
        Play.Run("mouse 300 1500 down", "mouse 300 1500 up", "wait 0.5");
        Assert.Equal(180f, CueController.Instance.cueHolder.transform.eulerAngles.z, 2);

        Play.Get<Button>("Onboarding/Fade").interactable = false;
        Play.Run("Onboarding ClickedClose");
        Assert.True(Onboarding.Instance.opened);
        Play.Get<Button>("Onboarding/Fade").interactable = true;
        Play.Run("Onboarding ClickedClose");
        Assert.False(Onboarding.running);

        // The white-ball hint: closing it costs the try.
        Play.Shoot();
        Play.Run("WhiteBall OnTriggerEnter Pot0");
        Assert.True(Play.Get<Animator>("Onboarding_white").GetBool("Visible"));
        Assert.Equal(3, Game.triesLeft);
        Play.Run("Onboarding ClickedClose");
        Assert.Equal(2, Game.triesLeft);
    }

    [Fact]
    public void MultiplierHint_ShowsOnceAndNeverOnLevelZero()
    {
        Play.Match(level: 0);
        Play.Shoot();
        Play.Run("Ball1 OnTriggerEnter Pot0", "wait 1.5");
        Assert.False(Onboarding.Instance.opened);
        Assert.False(Play.Active("Multiplier"));

        PlayerPrefs.SetInt("LevelIndex", 1);
        Play.Run("ResetButton OnPointerClick", "wait 2.5");
        Play.Shoot();
        Play.Run("Ball1 OnTriggerEnter Pot0", "wait 1.5");
        Assert.True(Onboarding.Instance.opened);
        Play.Run("Fade OnPointerClick", "ResetButton OnPointerClick", "wait 2.5");
        Play.Shoot();
        Play.Run("Ball1 OnTriggerEnter Pot0", "wait 1.5");
        Assert.False(Onboarding.Instance.opened);
    }

    [Fact]
    public void WindowsAndTheBackKey()
    {
        Play.Match();
        Play.Run("key Escape");
        Assert.True(PauseMenu.Instance.opened);
        Assert.False(GameManager.gameRunning);
        Play.Run("key Escape");
        Assert.False(PauseMenu.Instance.opened);
        Assert.True(GameManager.gameRunning);

        Play.Run("AboutWindow Open", "SettingsWindow Open", "key Escape");
        Assert.False(AboutWindow.Instance.opened);
        Assert.True(SettingsWindow.Instance.opened);
        Play.Run("PowerupInfoButton OnPointerClick");
        Assert.False(GameManager.gameRunning);

        // A result closes them all.
        Play.Run("PauseMenu Open", "InstructionsWindow Open", "GameManager OnLost");
        Assert.False(SettingsWindow.Instance.opened || PauseMenu.Instance.opened || PowerupInfoMenu.Instance.opened || InstructionsWindow.Instance.opened);
        Assert.True(ResultWindow.Instance.opened);
    }

    [Fact]
    public void Sound_PlaysOnlyWhileOnAndTheTogglesAreSaved()
    {
        Play.Match();
        Play.Run("PauseButton OnPointerClick");
        Assert.Equal("ButtonClick", Play.Get<AudioSource>("AudioManager").played.Single().name);
        Play.Run("ResultWindow Event_PlayAudio Fanfare");
        Assert.Equal("Fanfare", Play.Get<AudioSource>("ResultWindow").played.Single().name);
        Assert.Equal(0.3f, Play.Get<AudioSource>("AudioManager/Music").volume, 2);

        Play.Run("SoundToggle OnPointerClick", "MusicToggle OnPointerClick");
        Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled"));
        Assert.Equal(0, PlayerPrefs.GetInt("MusicEnabled"));
        Play.Run("key Escape");
        Play.Shoot();
        Play.Run("Ball1 OnTriggerEnter Pot0");
        Assert.Empty(Game.whiteBall.GetComponents<AudioSource>().Last().played);
        Assert.Empty(Game.pots[0].audioSource.played);
        Assert.Single(Play.Get<AudioSource>("AudioManager").played);

        // The choice holds in the next scene.
        Play.Run("scene 0");
        Assert.False(AudioManager.Instance.SoundEnabled);
    }

    [Fact]
    public void Dressing_CameraShadowsMoveCrossAndEffects()
    {
        Play.Match();
        Assert.Equal(12.89f, Camera.main.orthographicSize, 2);
        Assert.Equal(Vector3.zero, Commands.Find("Floor").transform.position);
        Assert.True(Play.Get<MeshRenderer>("Rainbow").material.GetTextureOffset("_MainTex").y > 2);
        Assert.Matches("^(59|60) FPS$", Play.Get<TMPro.TextMeshProUGUI>("FPSMeter").text);
        Assert.Equal(0, Play.Get<CanvasGroup>("HiddenGroup").alpha);

        var shadow = Play.Get<Ball>("Ball1").shadow;
        Assert.Equal(new Vector3(1.04f, -0.66f, 0), Play.Field<GameObject>(shadow, "shadow").transform.position);
        Play.Run("PowerupManager ClickedPowerup 0");
        Assert.Equal(new Vector3(1, -0.66f, -1), Commands.Find("Ball1/BallMoveCross(Clone)").transform.position);
        Play.Run("Ball1/Grab(Clone) OnMouseDown", "Ball1/Grab(Clone) OnMouseUp", "Ball1 OnTriggerEnter Pot0");
        Assert.False(Play.Field<GameObject>(shadow, "shadow").activeSelf);

        Play.Run("DecorationBall OnMouseDown");
        Assert.Equal(new Vector3(100, 0, 0), Play.Get<Rigidbody>("DecorationBall").velocity);
        // The extra star's particles follow it on the canvas.
        Assert.Equal(new Vector2(100, 50), Play.Get<RectTransform>("StarParticles(Clone)").anchoredPosition);
    }

    [Fact]
    public void PocketRules_StripedVariantsAndColours()
    {
        Play.Match(level: 1);
        var level = Game.currentLevel;
        level.UpdateTablePots(new System.Collections.Generic.HashSet<int> { 1, 9, 10 });
        Assert.Equal(new[] { 10, 1, 11, 0, 0, 0 }, Game.pots.Select(p => p.type));
        Assert.Equal("9", Game.pots[0].colorText.text);
        Assert.Equal(Game.ballsColors[0], Game.pots[0].holeLight.color);
        level.UpdateTablePots();
        Assert.Equal(new[] { 2, 1, 3, 0, 0, 0 }, Game.pots.Select(p => p.type));
        Assert.True(Game.pots[1].blockCollider.enabled && !Game.pots[1].blockCollider.isTrigger);
        Assert.False(Game.pots[3].blockCollider.enabled);
    }
}
