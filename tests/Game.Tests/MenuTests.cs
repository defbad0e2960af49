/*
 * Tests the menu scene and the quest flow that runs between the menu and a match. Each test first
 * resets the game through Play.Menu or Play.Match and then either sends typed commands through
 * Play.Run or calls the singletons directly. The tests check the results in PlayerData, in
 * PlayerPrefs keys and in which scene objects are active. Several tests rely on order: they set
 * quests or stars before a scene loads and then reload "scene 0" or "scene 1" so the new values
 * are read. Tests never run in parallel, so the shared PlayerPrefs and singleton state pass
 * cleanly from one step to the next.
 */
using System;
using System.Linq;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu, played in scene 0 (quest completion with a shot in scene 1).</summary>
public class MenuTests
{
    /// <summary>
    /// Read again on each access, so it follows whichever PlayerData instance the last
    /// Commands.Start created.
    /// </summary>
    static PlayerData Data => PlayerData.Instance;

    /// <summary>
    /// Quest ids that the draw test expects never to appear before level 10 and to appear at least
    /// once after it.
    /// </summary>
    static int[] Restricted = { 0, 5, 100, 103, 105, 106, 107, 108, 111, 113, 115, 116, 119 };

    static void SetQuests(params int[] ids)
    {
        // Writes the ids into slots 0, 1 and 2 in order; slots beyond the array are left as they
        // were.
        for (int i = 0; i < ids.Length; i++) PlayerPrefs.SetInt("Quest" + i, ids[i]);
    }

    [Fact]
    public void PlayerData_FirstLaunchWipesAndValuesLoadAndSave()
    {
        Commands.Start();
        PlayerPrefs.SetInt("ReachedLevel", 7);
        PlayerPrefs.SetInt("TutorialDone", 1);
        PlayerPrefs.SetInt("Stars", 40);
        // After the relaunch, the values written directly to PlayerPrefs must come back through
        // the PlayerData properties.
        Commands.Start(relaunch: true);
        Assert.Equal(7, Data.ReachedLevel);
        Assert.Equal(1, Data.TutorialDone);
        Assert.Equal(40, Data.Stars);

        // Stars stay within 0 to 150, and the clamped value is saved.
        Data.Stars = 200;
        // Writing 200 saves 150 to the key, not just to the property, so the clamp happens before
        // the save.
        Assert.Equal(150, PlayerPrefs.GetInt("Stars"));
        // Reading -5 back gives 0, so the lower bound is kept as well.
        Data.Stars = -5;
        Assert.Equal(0, Data.Stars);

        // Without the reset token, a launch wipes what was saved.
        PlayerPrefs.SetInt("ResetToken_23", 0);
        Commands.Start(relaunch: true);
        Assert.Equal(0, Data.ReachedLevel);
        // The wipe sets the token back to 1, so the next launch keeps data again.
        Assert.Equal(1, PlayerPrefs.GetInt("ResetToken_23"));

        Play.Run("PlayerData OnApplicationFocus true");
        Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
    }

    [Fact]
    public void DailyQuests_RenewAtNoonOrMidnight()
    {
        Play.Menu();
        var now = DateTime.Now;
        // Expiry is the next noon or midnight: at 09:30 it is noon today, at 15:00 it is midnight
        // tonight.
        Assert.Equal(now.Date.AddHours(now.Hour < 12 ? 12 : 24), Data.QuestExpireTime);
        int[] quests = Enumerable.Range(0, 3).Select(Data.GetQuest).ToArray();
        // All three slots hold different quests.
        Assert.Equal(3, quests.Distinct().Count());
        Assert.Equal("q" + quests[1], Play.Get<TextMeshProUGUI>("Quest1/Description").text);
        // The timer is a monospaced HH:MM:SS string, two digits per field.
        Assert.Matches(@"^<mspace=17>\d\d:\d\d:\d\d$", Play.Get<TextMeshProUGUI>("QuestTimerText").text);

        // Once the expiry passes, the next frame draws a new set with every slot open.
        Data.SetQuestStatus(0, 2);
        // Moving the expiry one second into the past, rather than calling ForceExpireQuests, tests
        // the check that runs each frame.
        Data.QuestExpireTime = now.AddSeconds(-1);
        Play.Run("wait 0.1");
        Assert.True(Data.QuestExpireTime > now);
        // The claimed status 2 set above goes back to 0 in the new draw.
        Assert.Equal(0, Data.GetQuestStatus(0));
        Assert.True(Play.Active("Quest0/ChangeIn"));

        // The exclamation mark follows the notification; the quests menu clears it.
        PlayerPrefs.SetInt("QuestNotificationActive", 1);
        Play.Run("Menu UpdateQuestsExclamationMark");
        Assert.True(Play.Active("QuestsExclamationMark"));
        Play.Run("QuestsButton OnPointerClick");
        Assert.False(Play.Active("QuestsExclamationMark"));
    }

    [Fact]
    public void QuestDraws_KeepToTheirPoolsAndTheRestrictedOnesWaitForLevel10()
    {
        Play.Menu();
        // A fixed seed makes the 200 draws the same on every run.
        UnityEngine.Random.InitState(7);
        for (int draw = 0; draw < 200; draw++)
        {
            Play.Run("PlayerData ForceExpireQuests");
            int first = Data.GetQuest(0);
            // Slot 0 draws from two ranges, 1 to 6 or 51 to 57; the message shows the failing id.
            Assert.True(first >= 1 && first <= 6 || first >= 51 && first <= 57, $"slot 0 drew {first}");
            Assert.InRange(Data.GetQuest(1), 100, 121);
            // Below level 10, none of the three slots may hold a restricted id.
            Assert.DoesNotContain(Enumerable.Range(0, 3).Select(Data.GetQuest), Restricted.Contains);
        }
        Data.ReachedLevel = 10;
        // At level 10, 100 fresh draws of three slots must contain at least one restricted id.
        Assert.Contains(Enumerable.Range(0, 100).SelectMany(_ =>
        {
            Data.ForceExpireQuests();
            return Enumerable.Range(0, 3).Select(Data.GetQuest);
        }), Restricted.Contains);
    }

    [Fact]
    public void QuestCompletion_APottedBallsShotCompletesItsSlots()
    {
        // Level 1 is set before the match so it loads that level.
        Play.Menu(level: 1);
        SetQuests(51, 117, 120);
        Play.Run("scene 1", "wait 2.5");
        Play.Shoot();
        // The ball hits two bumpers and then goes into Pot0; the test expects quests 51 and 117 to
        // complete and 120 to stay open.
        Play.Run("Ball1 OnCollisionEnter BumperTop", "Ball1 OnCollisionEnter BumperLeft", "Ball1 OnTriggerEnter Pot0");
        Assert.Equal(new[] { 1, 1, 0 }, Enumerable.Range(0, 3).Select(Data.GetQuestStatus));
        // Completing a quest during the match raises the notification flag that the menu reads
        // later.
        Assert.Equal(1, PlayerPrefs.GetInt("QuestNotificationActive"));

        Play.Run("Ball10 OnTriggerEnter Pot2");
        Assert.Equal(1, Data.GetQuestStatus(2));

        // Back in the menu, the flag shows the exclamation mark, and the completed slot 2 offers
        // its HardClaim button.
        Play.Run("scene 0");
        Assert.True(Play.Active("QuestsExclamationMark"));
        Assert.True(Play.Active("Quest2/Claim/HardClaim"));
    }

    [Fact]
    public void QuestIds_BallNumbersTwiceAndFirstPotOnly()
    {
        // Called directly on QuestManager, with no shot, so only the arguments passed decide the
        // result.
        Play.Match();
        SetQuests(55, 118, 116);
        // Ball 13 counts as 55; a second contact with another ball counts as twice.
        QuestManager.Instance.OnBallWillBePotted(new Ball.TurnData { hitOtherBall = true, hitOtherBallTwice = true }, 13);
        // Slot 2, quest 116, stays open in this call.
        Assert.Equal(new[] { 1, 1, 0 }, Enumerable.Range(0, 3).Select(Data.GetQuestStatus));

        // A ball quest counts only while no ball has been potted yet, and the 8 ball has none.
        SetQuests(52, 116, 50);
        // Statuses are cleared so that the next asserts count only the two calls below.
        for (int i = 0; i < 3; i++) Data.SetQuestStatus(i, 0);
        GameManager.Instance.anyBallPotted = true;
        // Ball 2 is potted while anyBallPotted is true, so quest 52 must not complete.
        QuestManager.Instance.OnBallWillBePotted(new Ball.TurnData(), 2);
        GameManager.Instance.anyBallPotted = false;
        QuestManager.Instance.OnBallWillBePotted(new Ball.TurnData { hitBumper = true }, 8);
        // Only slot 1 (116) completes; ball 8 with a bumper hit leaves quest 50 open.
        Assert.Equal(new[] { 0, 1, 0 }, Enumerable.Range(0, 3).Select(Data.GetQuestStatus));
    }

    [Fact]
    public void QuestClaim_MovesTheNextSpinEarlierOnce()
    {
        Play.Menu();
        Data.SetQuestStatus(0, 1);
        Data.SetQuestStatus(1, 1);
        // Reloading the menu makes both slots show their Claim buttons.
        Play.Run("scene 0");

        var before = DateTime.Now;
        Play.Run("Quest0/Claim OnPointerClick");
        // After the first claim the next spin is about two hours in the past; the one-second
        // margin covers the time between reading before and the click.
        Assert.InRange(LuckyWheel.LoadNextSpin(), before.AddHours(-2).AddSeconds(-1), DateTime.Now.AddHours(-2));
        Play.Run("Quest1/Claim OnPointerClick");
        // After the second claim it is about six hours in the past, so this slot added four more
        // hours.
        Assert.InRange(LuckyWheel.LoadNextSpin(), before.AddHours(-6).AddSeconds(-1), DateTime.Now.AddHours(-6));
        Assert.Equal(2, Data.GetQuestStatus(1));
        Assert.True(Play.Active("Quest1/ClaimedTimer"));

        // A claimed slot's button is gone, so a second claim pays nothing.
        Assert.Equal(new[] { "no active object Quest1/Claim" }, Play.Run("Quest1/Claim OnPointerClick"));
        // The spin time is still six hours back, so nothing more was paid.
        Assert.InRange(LuckyWheel.LoadNextSpin(), before.AddHours(-6).AddSeconds(-1), DateTime.Now.AddHours(-6));
    }

    [Fact]
    public void QuestClaim_AQuestDoneInTheMatchIsClaimedThere()
    {
        Play.Menu();
        // Level 5 is set before Play starts, so the quests are used in this match.
        Data.ReachedLevel = 5;
        SetQuests(51, 117, 120);
        Play.Run("PlayButton OnPointerClick", "wait 2.5");
        Play.Shoot();
        Play.Run("Ball1 OnTriggerEnter Pot0", "wait 1");
        Assert.Equal(1, Data.GetQuestStatus(0));

        // The match's next start shows the slot as done, and its quests menu claims it.
        var before = DateTime.Now;
        Play.Run("ResetButton OnPointerClick", "wait 0.1", "QuestsButton OnPointerClick", "Quest0/Claim OnPointerClick");
        // The quests menu was opened inside the match scene, not in the menu scene.
        Assert.True(QuestsMenu.Instance.opened);
        Assert.Equal(2, Data.GetQuestStatus(0));
        Assert.InRange(LuckyWheel.LoadNextSpin(), before.AddHours(-2).AddSeconds(-1), DateTime.Now.AddHours(-2));
    }

    [Fact]
    public void CueShop_LocksSelectionAndTheMatchCue()
    {
        Play.Menu();
        // A row per cue but the last, each a copy with its own texts.
        Assert.Equal(new[] { "Classic", "Oak", "Carbon", "Gold" },
            Enumerable.Range(0, 4).Select(i => Play.Get<TextMeshProUGUI>($"CueShop/Content/{i}/Name").text));
        // Four children means no extra rows were left behind.
        Assert.Equal(4, Commands.Find("CueShop/Content").transform.childCount);
        Assert.Equal(0, PlayerPrefs.GetInt("SelectedCue"));

        // Locked below its price: no selection.
        Play.Run("ShopButton OnPointerClick", "CueShop/Content/1 OnPointerClick");
        Assert.True(Play.Active("CueShop/Content/1/Locked"));
        Assert.Equal(0, CueShop.Instance.selectedCueIndex);
        Assert.Equal(1, PlayerPrefs.GetInt("ReviewedCueInShop"));

        Data.Stars = 30;
        // With 30 stars, cue 2 can be selected; cue 3 is clicked as well, but the selection stays
        // 2, so cue 3 is still locked.
        Play.Run("key Escape", "ShopButton OnPointerClick", "CueShop/Content/2 OnPointerClick", "CueShop/Content/3 OnPointerClick");
        Assert.Equal(2, PlayerPrefs.GetInt("SelectedCue"));
        Assert.True(Play.Active("CueShop/Content/2/Selected"));
        Assert.False(Play.Active("CueShop/Content/0/Selected"));
        Play.Run("CueShop CloseShop", "ShopButton OnPointerClick");
        // The test expects the content to sit at y 680 when the shop is opened again.
        Assert.Equal(680, Play.Get<RectTransform>("CueShop/Content").anchoredPosition.y);

        // The match scene reads SelectedCue 2 and applies the name, sprite, particles and aim of
        // that cue.
        Play.Run("scene 1");
        Assert.Equal("Carbon", CueController.Instance.cueData.name);
        Assert.Equal("CueCarbon", Play.Get<SpriteRenderer>("Cue").sprite.name);
        Assert.True(Play.Active("CueParticles1"));
        Assert.Equal(2f, CueController.Instance.aim);
    }

    [Fact]
    public void Roadmap_MarksAndFillBetweenPrices()
    {
        Play.Menu();
        var bar = Play.Get<RectTransform>("ProgressWindow/Content/Bar");
        Assert.Equal(5, Commands.Find("ProgressWindow/Content/Cues").transform.childCount);
        // Bar mark 4 is hidden, and mark 3 shows a price of 45.
        Assert.False(Play.Active("ProgressWindow/Content/BarStars/4"));
        Assert.Equal("45", Play.Get<TextMeshProUGUI>("ProgressWindow/Content/BarStars/3/Price").text);
        // With no stars, the fill is 30 wide.
        Assert.Equal(30, bar.sizeDelta.x);

        // 30 stars: a quarter of the way from the 25 star (x 1220) to the 45 star, 600 further on.
        Data.Stars = 30;
        Assert.Equal(1380, bar.sizeDelta.x);
        Assert.True(Play.Active("ProgressWindow/Content/BarStars/2/Reached"));
        Assert.False(Play.Active("ProgressWindow/Content/BarStars/3/Reached"));
        Assert.False(Play.Active("ProgressWindow/Content/Cues/2/Locked"));
        Assert.True(Play.Active("ProgressWindow/Content/Cues/3/Locked"));
        Data.Stars = 45;
        Assert.Equal(1830, bar.sizeDelta.x);
        Data.Stars = 150;
        // At 150 stars the fill stays the same as at 45, so it stops at the last shown price.
        Assert.Equal(1830, bar.sizeDelta.x);

        // The hand pointing at the roadmap shows until the roadmap has been opened once, and it
        // stays hidden after a reload.
        Assert.True(Play.Active("RoadmapHand"));
        Play.Run("RoadmapButton OnPointerClick");
        Assert.True(ProgressWindow.Instance.opened);
        Assert.False(Play.Active("RoadmapHand"));
        Play.Run("CloseRoadmap OnPointerClick");
        Assert.False(ProgressWindow.Instance.opened);
        Play.Run("scene 0");
        Assert.False(Play.Active("RoadmapHand"));
    }

    [Fact]
    public void MenuHints_ShowInOrderOnceEachAndCloseWithTheFadeOn()
    {
        // No hint before quests unlock; then the quests hint, at the next load the wheel's, then none.
        Play.Menu();
        Assert.False(MenuOnboarding.Instance.opened);
        Data.ReachedLevel = 5;
        Play.Run("scene 0");
        Assert.True(Play.Get<Animator>("Onboarding_quests").GetBool("Visible"));
        Assert.False(Play.Get<Animator>("Onboarding_luckyWheel").GetBool("Visible"));
        Assert.True(Play.Get<Animator>("MenuOnboarding").GetBool("ShowFade"));

        // While the fade button is not interactable, ClickedClose is ignored and the hint stays
        // open.
        Play.Get<Button>("MenuOnboarding/Fade").interactable = false;
        Play.Run("MenuOnboarding ClickedClose");
        Assert.True(MenuOnboarding.Instance.opened);
        Play.Get<Button>("MenuOnboarding/Fade").interactable = true;
        Play.Run("MenuOnboarding ClickedClose");
        Assert.False(Play.Get<Animator>("Onboarding_quests").GetBool("Visible"));

        Play.Run("scene 0");
        Assert.True(Play.Get<Animator>("Onboarding_luckyWheel").GetBool("Visible"));
        Assert.False(Play.Get<Animator>("Onboarding_quests").GetBool("Visible"));
        // The back key also closes the wheel hint; a further reload shows no hint at all.
        Play.Run("key Escape");
        Assert.False(MenuOnboarding.Instance.opened);
        Play.Run("scene 0");
        Assert.False(MenuOnboarding.Instance.opened);

        // With nothing left open, the back key quits from the menu.
        Play.Run("key Escape");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void LuckyWheelAndPrizes()
    {
        Play.Menu();
        // When no spin time is saved, the timer reads zero.
        Assert.Equal("00:00:00", Play.Get<TextMeshProUGUI>("NextSpinText").text);
        LuckyWheel.SaveNextSpin(DateTime.Now.AddHours(3).AddMinutes(5));
        // ResetNextSpin reads the saved time again, so the text shows about 3 hours 5 minutes.
        LuckyWheel.Instance.ResetNextSpin();
        Assert.StartsWith("03:0", Play.Get<TextMeshProUGUI>("NextSpinText").text);

        Play.Run("LuckyWheelButton OnPointerClick");
        Assert.True(LuckyWheel.Instance.opened);
        Play.Run("key Escape");
        Assert.False(LuckyWheel.Instance.opened);

        // Item type 2 selects the PowerShot picture and text term.
        Play.Run("PrizeWindow SetItemType 2", "PrizeWindow Show");
        Assert.Equal("PrizePowerShot", Play.Get<Image>("PrizeImage").sprite.name);
        Assert.Equal("prizePowerShot", Play.Get<TextMeshProUGUI>("PrizeText").text);
        Play.Run("ClosePrize OnPointerClick");
        Assert.False(PrizeWindow.Instance.opened);
    }

    [Fact]
    public void LuckyWheelSpin_OncePerDayGivesThePrizeShown()
    {
        Play.Menu();
        string[] prizes = { "MoveBall", "UnblockHoles", "PowerShot", "RemoveWhiteZones", "UnlockColoredHoles" };
        Play.Run("LuckyWheelButton OnPointerClick", "SpinButton OnPointerClick");

        // Every power-up starts at 2: the prize is the one with 3, and its picture shows.
        int prize = Enumerable.Range(0, 5).Single(i => Data.GetPowerupAmount(i) == 3);
        Assert.True(PrizeWindow.Instance.opened);
        Assert.Equal("Prize" + prizes[prize], Play.Get<Image>("PrizeImage").sprite.name);
        // The next spin is set 24 hours ahead, within two seconds of the check.
        Assert.InRange(LuckyWheel.LoadNextSpin(), DateTime.Now.AddHours(24).AddSeconds(-2), DateTime.Now.AddHours(24));

        Play.Run("SpinButton OnPointerClick");
        // Five power-ups at 2 each make 10; the first spin adds 1, so a total of 11 means the
        // second click gave nothing.
        Assert.Equal(11, Enumerable.Range(0, 5).Sum(Data.GetPowerupAmount));

        var shown = Play.Get<TextMeshProUGUI>("NextSpinText").text;
        Assert.StartsWith("23:59:", shown);
        // A real second is slept because the countdown follows the system clock, not the frame
        // time.
        System.Threading.Thread.Sleep(1100);
        Play.Run("wait 0.02");
        // Zero-padded HH:MM:SS strings sort like times, so an ordinal compare that is smaller
        // means the countdown went down.
        Assert.True(string.CompareOrdinal(Play.Get<TextMeshProUGUI>("NextSpinText").text, shown) < 0);
    }

    [Fact]
    public void Localization_TermsAndTranslatedTexts()
    {
        Play.Menu();
        // The description term is "q" followed by the quest id, matching the text check in the
        // daily quest test.
        Assert.Equal("q" + Data.GetQuest(2), Play.Get<Localize>("Quest2/Description").Term);
        Play.Run("PrizeWindow SetItemType 4");
        Assert.Equal("prizeUnlockColoredHoles", Play.Get<Localize>("PrizeText").Term);
        // Only the title text is registered with the language manager.
        Assert.Equal("TitleText", Play.Field<TranslatedText[]>(Play.Get<LanguageManager>("LanguageManager"), "texts").Single().name);
    }
}
