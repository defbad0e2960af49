using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// Build index 0 (the menu) and 1 (the match), made from the game's classes as the scene files
/// would make them, and the script execution order of the project settings.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene(0, BuildMenu);
        EngineHost.RegisterScene(1, BuildMatch);
        EngineHost.SetExecutionOrder(typeof(CueController), -200);
        EngineHost.SetExecutionOrder(typeof(GameManager), -100);
    }

    static void BuildMenu()
    {
        var (ui, prefabs) = Common();

        var menu = Make("Menu").Add<Menu>();
        menu.roadmapHand = MakeUI("RoadmapHand", ui);
        menu.Set("questsExclamationMark", MakeUI("QuestsExclamationMark", ui));

        var shop = CueShop(ui, prefabs);
        var progress = ProgressWindow(ui, prefabs);
        var quests = QuestsMenu(ui);
        MenuOnboarding(ui);

        var wheel = Panel<LuckyWheel>("LuckyWheel", ui);
        wheel.Set("nextSpinText", Text("NextSpinText", wheel.transform));
        Button("SpinButton", wheel.transform, wheel.Spin);
        PrizeWindow(ui);
        var windows = Windows(ui);

        var language = Make("LanguageManager").Add<LanguageManager>();
        Text("TitleText", ui, "title").gameObject.Add<TranslatedText>();

        Button("PlayButton", ui, menu.ClickedPlay);
        Button("ShopButton", ui, shop.OpenShop);
        Button("RoadmapButton", ui, progress.OpenWindow);
        Button("QuestsButton", ui, quests.Open);
        Button("LuckyWheelButton", ui, wheel.Open);
        Button("AboutButton", ui, windows.about.Open);
        Button("InstructionsButton", ui, windows.instructions.Open);
        Button("SettingsButton", ui, windows.settings.Open);
    }

    static void BuildMatch()
    {
        var (ui, prefabs) = Common();
        var moveCross = Make("BallMoveCross", prefabs);
        moveCross.Add<SpriteRenderer>();
        moveCross.Add<BallMoveCross>();
        moveCross.SetActive(false);
        var grab = Make("Grab", prefabs);
        grab.layer = GrabLayer;
        var grabCollider = grab.Add<SphereCollider>();
        grabCollider.radius = 1f;
        grabCollider.isTrigger = true;
        grab.Add<BallGrab>();
        var shadow = Make("Shadow", prefabs);
        shadow.Add<SpriteRenderer>();

        var table = Make("Table", null, 0, -0.66f).Add<TableGraphics>();
        var floor = Make("Floor", table.transform, 0, 0, 1);
        floor.Add<AlignSprite>().pivot = new Vector2(0.5f, 0.5f);
        table.Set("tableBorders", Make("TableBorders", table.transform).Add<SpriteRenderer>())
            .Set("table", Make("TableSurface", table.transform).Add<SpriteRenderer>())
            .Set("floor", floor.Add<SpriteRenderer>());
        var rainbow = Make("Rainbow", table.transform, 0, 3);
        rainbow.Add<MeshRenderer>();
        rainbow.Add<RainbowTextureOffsetMover>();

        var pots = new Pot[6];
        float[,] potPlaces = { { -5f, 1.85f }, { 0, 1.95f }, { 5f, 1.85f }, { -5f, -3.2f }, { 0, -3.3f }, { 5f, -3.2f } };
        for (int i = 0; i < 6; i++) pots[i] = Pot(i, potPlaces[i, 0], potPlaces[i, 1]);

        var targetLine = Make("TargetLine");
        foreach (var line in new[] { "Line", "Line2", "Line3", "Circle" }) Make(line, targetLine.transform).Add<LineRenderer>();
        var cueHolder = Make("CueHolder", null, 0, 0, -0.5f);
        var cue = Make("Cue", cueHolder.transform);
        cue.Add<SpriteRenderer>();
        var cueParticles = new[] { Make("CueParticles0", cue.transform), Make("CueParticles1", cue.transform) };
        var wrongBallIndicator = Make("WrongBallIndicator");
        wrongBallIndicator.Add<SpriteRenderer>();

        var whiteBall = Ball("WhiteBall", null, -3f, -0.66f, shadow);
        whiteBall.layer = WhiteBallLayer;
        whiteBall.Add<AudioSource>().clip = Clip("Strike");
        var cueController = whiteBall.Add<CueController>();
        cueController.cue = cue;
        cueController.layerMask = (1 << BallLayer) | (1 << BumperLayer);
        cueController.Set("wrongBallIndicator", wrongBallIndicator).Set("cueParticles", cueParticles);

        Bumper("BumperTop", "bumper", 0, 2.14f, 11f, 0.5f);
        Bumper("BumperBottom", "bumper", 0, -3.46f, 11f, 0.5f);
        Bumper("BumperLeft", "bumper", -5.3f, -0.66f, 0.5f, 6f);
        Bumper("BumperRight", "bumper", 5.3f, -0.66f, 0.5f, 6f);

        var levels = Make("LevelEditorData").Add<LevelEditorData>();
        levels.gameObject.Add<LevelDataCopy>();
        Level(levels.transform, 0, new[] { 0, 0, 0, 0, 0, 0 }, 3, 200, shadow, ("Ball1", 1f, -0.66f), ("Ball2", 3f, 0.5f));
        Level(levels.transform, 1, new[] { 2, 1, 3, 0, 0, 0 }, 3, 300, shadow, ("Ball1", 2f, -0.66f), ("Ball10", 3f, 0.8f), ("Ball8", 3.5f, -2f));
        var level2 = Level(levels.transform, 2, new[] { 0, 0, 0, 0, 1, 0 }, 3, 200, shadow, ("Ball3", 2f, 0f), ("Ball8", 3f, -1.5f));
        var zone = Make("WhiteZone", level2.transform, -1.5f, -0.66f);
        var zoneArea = Make("WhiteZoneArea", zone.transform);
        zoneArea.tag = "WhiteZone";
        zoneArea.Add<BoxCollider>().isTrigger = true;
        var triangle = Bumper("Triangle", "bumperTriangle", 0, 0.9f, 0.8f, 0.8f);
        triangle.transform.SetParent(level2.transform, true);
        triangle.transform.eulerAngles = new Vector3(0, 0, 45);
        Level(levels.transform, 3, new[] { 0, 0, 4, 0, 0, 5 }, 4, 300, shadow, ("Ball3", 2f, 0f), ("Ball4", 2.5f, -1.5f), ("Ball8", 3.5f, -0.66f));

        var powerControl = Make("PowerControl");
        powerControl.Add<Animator>();
        var slider = Make("PowerSlider", powerControl.transform, 5.5f, -9.5f);
        slider.Add<BoxCollider>().size = new Vector3(1.5f, 4f, 1f);
        for (int i = 0; i < 3; i++) slider.Add<AudioSource>().clip = Clip("SliderClick");
        slider.Add<ShotPowerScript>()
            .Set("bottomLimit", Make("BottomLimit", powerControl.transform, 5.5f, -11f).transform)
            .cue = Make("SliderCue", powerControl.transform, 5.5f, -8f);
        var rotationControl = Make("RotationControl");
        rotationControl.Add<Animator>();
        var rotation = Make("SmoothRotation", rotationControl.transform, -5.5f, -9.5f);
        rotation.Add<BoxCollider>().size = new Vector3(1.5f, 4f, 1f);
        rotation.Add<SmoothCueRotation>();

        var topBar = MakeUI("TopBar", ui, 0, 860, 1080, 200);
        var topBarCG = topBar.Add<CanvasGroup>();
        var questsButton = Button("QuestsButton", topBar.transform, null);
        var questsText = Text("QuestsButtonText", questsButton.transform, "Quests");
        var triesText = MakeUI("TriesText", topBar.transform).Add<TriesText>();
        triesText.Set("flashAnimation", triesText.gameObject.Add<Animation>());
        Make("QuestManager").Add<QuestManager>();

        var gameManager = Make("GameManager").Add<GameManager>();
        gameManager.topBarRT = (RectTransform)topBar.transform;
        gameManager.topBarCG = topBarCG;
        gameManager.pots = pots;
        gameManager.potSprites = new Sprite[8];
        gameManager.ballsColors = new Color[8];
        for (int i = 0; i < 8; i++)
        {
            gameManager.potSprites[i] = Sprite("Pot" + (i + 1));
            gameManager.ballsColors[i] = new Color(i / 8f, 1 - i / 8f, 0.5f);
        }
        gameManager.uiCanvas = ui.GetComponent<Canvas>();
        gameManager.ballMoveCrossPrefab = moveCross;
        gameManager.ballGrabPrefab = grab;
        gameManager.whiteBall = whiteBall;
        gameManager.triesText = triesText;
        gameManager.tableGraphics = table;
        gameManager.clip_ball_ball_1 = Clip("BallBall1");
        gameManager.clip_ball_ball_2 = Clip("BallBall2");
        gameManager.clip_ball_bumper_1 = Clip("BallBumper1");
        gameManager.clip_ball_bumper_2 = Clip("BallBumper2");
        gameManager.clip_pot_1 = Clip("Pot1");
        gameManager.clip_pot_2 = Clip("Pot2");
        gameManager.clip_pot_3 = Clip("Pot3");
        gameManager.Set("levelEditorData", levels).Set("cue", cueController)
            .Set("questsButton", questsButton).Set("questsButtonImg", questsButton.GetComponent<Image>())
            .Set("inactiveQuestsButtonImage", Sprite("QuestsInactive")).Set("questsButtonText", questsText);

        var powerups = Make("PowerupManager").Add<PowerupManager>();
        var powerupButtons = new List<Button>();
        var amountTexts = new List<TextMeshProUGUI>();
        for (int i = 0; i < 5; i++)
        {
            int id = i;
            var button = Button("Powerup" + i, ui, () => powerups.ClickedPowerup(id), -400 + i * 200, -700);
            button.gameObject.Add<PowerupButton>().Set("inactiveImage", Sprite("PowerupInactive" + i));
            powerupButtons.Add(button);
            amountTexts.Add(Text("Amount" + i, button.transform));
        }
        powerups.Set("powerupButtons", powerupButtons).Set("amountTexts", amountTexts);

        var extraStars = MakeUI("ExtraStars", ui).Add<ExtraStarsManager>();
        var particles = MakeUI("StarParticles", ui);
        particles.SetActive(false);
        var star = Make("Star", extraStars.transform, 100, 50);
        star.Add<Animator>();
        star.Add<ExtraStar>().Set("particles", particles);

        var multiplier = Make("Multiplier", null, 0, 4f);
        var multiplierText = Make("MultiplierText", multiplier.transform);
        multiplierText.Add<TextMeshPro>().text = "1x";
        multiplierText.Add<Animation>();
        multiplierText.Add<MultiplierText>().multiplierObj = multiplier;

        var progressBar = MakeUI("ProgressBar", ui, 0, 700, 800, 40).Add<GameProgressBar>();
        var starImages = new Image[3];
        for (int i = 0; i < 3; i++) starImages[i] = MakeUI("Star" + (i + 1), progressBar.transform).Add<Image>();
        progressBar.Set("starImgs", starImages);
        var lines = MakeUI("Lines", progressBar.transform);
        for (int i = 0; i < 8; i++) MakeUI("Line" + i, lines.transform);
        lines.Add<GameProgressBarLines>();

        var onboarding = Panel<Onboarding>("Onboarding", ui);
        foreach (var window in new[] { "white", "multiplier", "cross", "triangle", "black", "color1", "color2", "whiteZone" })
        {
            onboarding.Set(window + "Animator", MakeUI("Onboarding_" + window, onboarding.transform).Add<Animator>());
        }
        onboarding.Set("fadeButton", Button("Fade", onboarding.transform, onboarding.ClickedClose));
        Make("Tutorial").Add<Tutorial>();

        var result = Panel<ResultWindow>("ResultWindow", ui);
        result.Set("wonContent", MakeUI("Won", result.transform)).Set("lostContent", MakeUI("Lost", result.transform)).Set("levelEditorData", levels);
        result.gameObject.Add<AudioSource>();
        result.gameObject.Add<AudioPlayer>();
        Button("OK", result.transform, result.ClickedOK);

        var pause = Panel<PauseMenu>("PauseMenu", ui);
        Button("PauseButton", topBar.transform, pause.Open);
        Button("ResumeButton", pause.transform, pause.Close);
        Button("ResetButton", topBar.transform, MakeUI("Reset", topBar.transform).Add<ResetButton>().GoToScene);
        var quests = QuestsMenu(ui);
        questsButton.onClick.AddListener(quests.Open);
        var powerupInfo = Panel<PowerupInfoMenu>("PowerupInfoMenu", ui);
        Button("PowerupInfoButton", ui, powerupInfo.Open);
        Windows(ui);
        CueShop(ui, prefabs);

        MakeUI("FPSMeter", ui).Add<TextMeshProUGUI>().gameObject.Add<FPSMeter>();
        var hidden = MakeUI("HiddenGroup", ui);
        hidden.Add<CanvasGroup>();
        hidden.Add<HideCanvasGroupOnStart>();
        var decoration = Make("DecorationBall", null, 6f, 10f);
        decoration.Add<Rigidbody>();
        decoration.Add<ImpulseOnClick>();
    }

    /// <summary>What both scenes begin with: camera, player data, audio, the canvas and the prefabs' root.</summary>
    static (Transform ui, Transform prefabs) Common()
    {
        MainCamera();
        Make("PlayerData").Add<PlayerData>();
        AudioManager();
        return (Canvas(), Prefabs());
    }

    static void MainCamera()
    {
        var camera = Make("MainCamera", null, 0, 0, -10);
        camera.tag = "MainCamera";
        camera.Add<Camera>();
        camera.Add<CameraAdjustSize>();
    }

    static void AudioManager()
    {
        var go = Make("AudioManager");
        var sound = go.Add<AudioSource>();
        var music = Make("Music", go.transform).Add<AudioSource>();
        music.clip = Clip("Music");
        music.gameObject.Add<AudioFader>().Set("audioSource", music).Set("fadeOnAwake", true);
        var manager = go.Add<AudioManager>();
        manager.source_sound = sound;
        manager.Set("source_music", music).Set("clip_button", Clip("ButtonClick"));
    }

    /// <summary>A screen-space canvas: its RectTransform sits at the screen centre, in pixels.</summary>
    static Transform Canvas()
    {
        var ui = MakeUI("UI", null, 540, 960, 1080, 1920);
        ui.Add<Canvas>();
        return ui.transform;
    }

    /// <summary>Prefabs stay under an inactive root, so they never wake.</summary>
    static Transform Prefabs()
    {
        var prefabs = Make("Prefabs");
        prefabs.SetActive(false);
        return prefabs.transform;
    }

    static GameObject Ball(string tag, Transform parent, float x, float y, GameObject shadow)
    {
        var go = Make(tag, parent, x, y);
        go.tag = tag;
        go.layer = BallLayer;
        go.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        go.Add<Rigidbody>();
        go.Add<SphereCollider>().radius = 0.5f;
        go.Add<MeshRenderer>();
        go.Add<AudioSource>();
        var ball = go.Add<Ball>();
        ball.ballMaterial = new PhysicMaterial { name = "Ball" };
        ball.ballPotedMaterial = new PhysicMaterial { name = "BallPoted" };
        go.GetComponent<FakeShadowController>().prefab = shadow;
        return go;
    }

    static GameObject Bumper(string name, string tag, float x, float y, float width, float height)
    {
        var go = Make(name, null, x, y);
        go.tag = tag;
        go.layer = BumperLayer;
        go.Add<BoxCollider>().size = new Vector3(width, height, 1f);
        return go;
    }

    static Pot Pot(int index, float x, float y)
    {
        var go = Make("Pot" + index, null, x, y);
        go.tag = "Pot";
        go.layer = PotLayer;
        var trigger = go.Add<SphereCollider>();
        trigger.radius = 0.35f;
        trigger.isTrigger = true;
        go.Add<AudioSource>();
        var wrong = Make("HoleWrong", go.transform);
        wrong.layer = PotLayer;
        wrong.Add<SpriteRenderer>();
        wrong.Add<SphereCollider>().radius = 0.35f;
        Make("HoleLight", go.transform).Add<SpriteRenderer>();
        Make("Border", go.transform).Add<SpriteRenderer>();
        var pot = go.Add<Pot>();
        pot.colorText = Text("ColorText", go.transform);
        return pot;
    }

    static LevelData Level(Transform parent, int index, int[] potTypes, int tries, int twoStarsScore, GameObject shadow, params (string tag, float x, float y)[] balls)
    {
        var level = Make("Level" + index, parent).Add<LevelData>();
        level.levelDataForMenu = new LevelDataForMenu();
        level.starsScores = new StarsScores { firstStar = twoStarsScore / 2, secondStar = twoStarsScore, thirdStar = twoStarsScore + 100 };
        level.twoStarsScore = twoStarsScore;
        level.potTypes = potTypes;
        level.tries = tries;
        level.whiteBallPos = new Vector2(-3.5f + index * 0.25f, -0.66f);
        level.tableBordersTexture = Sprite("TableBorders" + index);
        level.tableTexture = Sprite("Table" + index);
        level.floorTexture = Sprite("Floor" + index);
        foreach (var (tag, x, y) in balls) Ball(tag, level.transform, x, y, shadow);
        return level;
    }

    /// <summary>The cue shop: four or more cues with rising star prices, and its row prefab.</summary>
    static CueShop CueShop(Transform ui, Transform prefabs)
    {
        var shop = Panel<CueShop>("CueShop", ui);
        shop.initialCueDatas = new List<CueData>
        {
            new CueData { name = "Classic", sprite = Sprite("CueClassic"), force = 3, aim = 2, stars = 0, particleSystemIndex = -1 },
            new CueData { name = "Oak", sprite = Sprite("CueOak"), force = 5, aim = 4, stars = 10, particleSystemIndex = 0 },
            new CueData { name = "Carbon", sprite = Sprite("CueCarbon"), force = 7, aim = 5, stars = 25, particleSystemIndex = 1 },
            new CueData { name = "Gold", sprite = Sprite("CueGold"), force = 9, aim = 7, stars = 45, particleSystemIndex = 0 },
            new CueData { name = "Legend", sprite = Sprite("CueLegend"), force = 10, aim = 10, stars = 70, particleSystemIndex = 1 },
        };
        shop.rowPrefab = CueItem("CueRow", prefabs, true).gameObject;
        shop.content = MakeUI("Content", shop.transform).transform;
        var fade = MakeUI("ShopFade", ui);
        shop.shopFade = fade.Add<Animator>();
        Button("CloseShop", shop.transform, shop.CloseShop);
        return shop;
    }

    static CueItem CueItem(string name, Transform parent, bool selectable)
    {
        var go = MakeUI(name, parent, 0, 0, 900, 240);
        go.Add<CanvasGroup>();
        var item = go.Add<CueItem>();
        item.Set("nameText", Text("Name", go.transform)).Set("cueImage", MakeUI("CueImage", go.transform).Add<Image>())
            .Set("forceFill", MakeUI("ForceFill", go.transform).Add<Image>()).Set("aimFill", MakeUI("AimFill", go.transform).Add<Image>());
        item.selectedHighlight = MakeUI("Selected", go.transform);
        item.lockedOverlay = MakeUI("Locked", go.transform);
        if (selectable) go.Add<Button>().onClick.AddListener(item.HandleSelect);
        return item;
    }

    static ProgressWindow ProgressWindow(Transform ui, Transform prefabs)
    {
        var window = Panel<ProgressWindow>("ProgressWindow", ui);
        var barStar = MakeUI("BarStar", prefabs);
        barStar.Add<BarStar>().Set("text", Text("Price", barStar.transform)).Set("starReachedObj", MakeUI("Reached", barStar.transform))
            .Set("reachedColor", new Color(1, 0.8f, 0)).Set("unreachedColor", new Color(0.5f, 0.5f, 0.5f))
            .Set("pointer", MakeUI("Pointer", barStar.transform).transform);
        var content = MakeUI("Content", window.transform);
        window.Set("content", (RectTransform)content.transform).Set("cuePrefab", CueItem("RoadmapCue", prefabs, false).gameObject)
            .Set("cuesHolder", MakeUI("Cues", content.transform).transform)
            .Set("bar", (RectTransform)MakeUI("Bar", content.transform, 0, 0, 10, 20).transform)
            .Set("barStarPrefab", barStar).Set("barStarsHolder", MakeUI("BarStars", content.transform).transform);
        Button("CloseRoadmap", window.transform, window.CloseWindow);
        return window;
    }

    static QuestsMenu QuestsMenu(Transform ui)
    {
        var menu = Panel<QuestsMenu>("QuestsMenu", ui);
        Button("CloseQuests", menu.transform, menu.Close);
        for (int i = 0; i < 3; i++)
        {
            var slot = MakeUI("Quest" + i, menu.transform, 0, 300 - i * 300);
            var item = slot.Add<QuestItem>();
            item.questID = i;
            var desc = Text("Description", slot.transform);
            desc.gameObject.Add<Localize>();
            var claim = Button("Claim", slot.transform, item.HandleClaim).transform;
            item.Set("descBox", MakeUI("DescBox", slot.transform).Add<Image>())
                .Set("descBoxUncompletedImage", Sprite("QuestOpen")).Set("descBoxCompletedImage", Sprite("QuestDone"))
                .Set("descText", desc).Set("changeInButton", MakeUI("ChangeIn", slot.transform))
                .Set("easyClaimText", MakeUI("EasyClaim", claim)).Set("hardClaimText", MakeUI("HardClaim", claim))
                .Set("claimedTimer", MakeUI("ClaimedTimer", slot.transform)).Set("claimButton", claim.gameObject);
        }
        Text("QuestTimerText", menu.transform).gameObject.Add<QuestTimerText>();
        return menu;
    }

    static void MenuOnboarding(Transform ui)
    {
        var onboarding = Panel<MenuOnboarding>("MenuOnboarding", ui);
        onboarding.Set("questsAnimator", MakeUI("Onboarding_quests", onboarding.transform).Add<Animator>())
            .Set("luckyWheelAnimator", MakeUI("Onboarding_luckyWheel", onboarding.transform).Add<Animator>())
            .Set("fadeButton", Button("Fade", onboarding.transform, onboarding.ClickedClose));
    }

    static void PrizeWindow(Transform ui)
    {
        var window = MakeUI("PrizeWindow", ui);
        var items = new List<PrizeWindow.Item>();
        foreach (var prize in new[] { "MoveBall", "UnblockHoles", "PowerShot", "RemoveWhiteZones", "UnlockColoredHoles" })
        {
            items.Add(new PrizeWindow.Item { sprite = Sprite("Prize" + prize), desc = "prize" + prize });
        }
        var text = Text("PrizeText", window.transform);
        text.gameObject.Add<Localize>();
        var prizeWindow = window.Add<PrizeWindow>();
        prizeWindow.Set("items", items).Set("itemImage", MakeUI("PrizeImage", window.transform).Add<Image>())
            .Set("itemText", text).Set("animator", window.Add<Animator>());
        Button("ClosePrize", window.transform, prizeWindow.Hide);
    }

    static (AboutWindow about, InstructionsWindow instructions, SettingsWindow settings) Windows(Transform ui)
    {
        var about = Panel<AboutWindow>("AboutWindow", ui);
        var instructions = Panel<InstructionsWindow>("InstructionsWindow", ui);
        var settings = Panel<SettingsWindow>("SettingsWindow", ui);
        Button("SoundToggle", settings.transform, () => global::AudioManager.Instance.ToggleSound());
        Button("MusicToggle", settings.transform, () => global::AudioManager.Instance.ToggleMusic());
        foreach (Window window in new Window[] { about, instructions, settings }) Button("Close" + window.name, window.transform, window.Close);
        return (about, instructions, settings);
    }
}
