// The host's scene builders: they make the objects that the game's scripts find by name, tag and
// layer, add the components that the scripts get, set the inspector fields that they read and wire
// each button to its handler. Build index 0 is the menu, 1-5 the endless levels, 6-45 levels 1-40.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Index 0 is the menu; any other index goes to Level, which tells endless from numbered levels
    /// by comparing it with LevelSelect.endlessLevelsNum.
    /// </summary>
    public static void Build(int index)
    {
        if (index == 0) Menu();
        else Level(index);
    }

    // ---- helpers ----

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        // The parent is set before the position, so x, y and z are local to it; objects without a
        // parent are placed in world space.
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject UI(string name, Transform parent, bool active = true)
    {
        // Passing active false makes windows and hidden parts start switched off, and their
        // children then count as inactive in hierarchy too.
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    static Text Label(string name, Transform parent, string text)
    {
        // Label makes a UI Text for the menu canvas; Mesh below makes a TextMesh on a plain
        // object, the kind the level HUD uses.
        Text t = Add<Text>(UI(name, parent));
        t.text = text;
        return t;
    }

    static TextMesh Mesh(string name, Transform parent, string text = "")
    {
        TextMesh t = Add<TextMesh>(Obj(name, parent));
        t.text = text;
        return t;
    }

    static Button Btn(string name, Transform parent, params UnityAction[] handlers)
    {
        // Every button gets an Image and a Button, and each handler becomes an onClick listener in
        // the order given, so with two handlers the first runs before the second.
        GameObject go = UI(name, parent);
        Add<Image>(go);
        Button b = Add<Button>(go);
        foreach (UnityAction h in handlers) b.onClick.AddListener(h);
        return b;
    }

    /// <summary>
    /// Assets carry only a name, which is what the active command prints for sprites and materials.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };
    static Sprite Art(string name) => new Sprite { name = name };
    static Material Mat(string name) => new Material { name = name };

    static BoxCollider Box(GameObject go, float sx, float sy, float sz)
    {
        BoxCollider b = Add<BoxCollider>(go);
        b.size = new Vector3(sx, sy, sz);
        return b;
    }

    static GameObject Scale(GameObject go, float s)
    {
        // Returns the object so calls can be nested.
        go.transform.localScale = new Vector3(s, s, s);
        return go;
    }

    // ---- menu (build index 0) ----

    static void Menu()
    {
        GameObject cam = Obj("Main Camera", null, 0, 0, -10);
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        Add<AudioSource>(cam);
        Add<GameCamera>(cam);

        // The canvas carries the menu's scripts; they are added before any button because the
        // buttons are wired to methods of these instances.
        GameObject canvas = UI("Canvas", null);
        Add<Canvas>(canvas);
        Add<XonixCoins>(canvas);
        Translator translator = Add<Translator>(canvas);
        Sounds sounds = Add<Sounds>(canvas);
        LevelSelect ls = Add<LevelSelect>(canvas);
        Add<TimeManager>(canvas);
        Add<CloudSave>(canvas);
        UnityAds ads = Add<UnityAds>(canvas);
        Menu menu = Add<Menu>(canvas);
        GUIScaler scaler = Add<GUIScaler>(canvas);
        Transform c = canvas.transform;
        // Labels with fixed text are collected here and handed to translator.staticText at the
        // end; labels whose text is set later, such as values and counters, are left out.
        var statics = new List<Text>();

        // Main menu buttons: leftUI slides left, rightUI right.
        GameObject levelsButton = Btn("Levels button", c, menu.levelsButtonClick).gameObject;
        statics.Add(Label("Text", levelsButton.transform, "Уровни"));
        GameObject endlessButton = Btn("Infinity levels button", c, menu.endlessLevelsButtonClick).gameObject;
        // Not collected, so the translator never receives it.
        Label("Text", endlessButton.transform, "∞");
        GameObject upgradesButton = Btn("Upgrades button", c, menu.shopAndUpgradeClick).gameObject;
        UI("Ball unlocked", upgradesButton.transform, false);
        GameObject statisticsButton = Btn("Statistics button", c, menu.statisticsClick).gameObject;
        GameObject settings = Btn("Settings button", c, menu.settingsClick).gameObject;
        // The settings drawer starts at y -190, where the settingsClose clip in Clips puts it;
        // settingsOpen brings it to 0.
        Add<Animator>(UI("Content", settings.transform)).transform.localPosition = new Vector3(0, -190, 0);
        GameObject videoButton = Btn("Video button", c, ads.rewardedVideoClick).gameObject;
        GameObject videoCounter = UI("Video counter", videoButton.transform);
        Label("Value", videoCounter.transform, "");
        // Uses the same handler as the settings button; its drawer starts at y 80, the
        // extraSettingsClose position.
        GameObject extra = Btn("Extra settings button", c, menu.settingsClick).gameObject;
        Add<Animator>(UI("Content", extra.transform)).transform.localPosition = new Vector3(0, 80, 0);
        // The music, sound and language buttons sit inside the settings drawer, found by name just
        // after it was made.
        Transform content = settings.transform.Find("Content");
        GameObject musicButton = Btn("Music button", content, sounds.clickMusic).gameObject;
        GameObject soundButton = Btn("Sound button", content, sounds.clickSound).gameObject;
        GameObject language = Btn("Language button", content, menu.languageChangeClick).gameObject;
        // Starts as "EN" and is given to menu.languageText.
        Text languageText = Label("Text", language.transform, "EN");
        Transform extraContent = extra.transform.Find("Content");
        Btn("Rate button", extraContent, menu.rateUsClick);
        Btn("Privacy button", extraContent, menu.clickPrivacyPolicyWindow);
        // Achievements and Leaderboard start non-interactable, so the click command answers "not
        // clickable" for them.
        Button achievements = Btn("Achievements", c, menu.achievementsClick);
        achievements.interactable = false;
        Button leaderboard = Btn("Leaderboard", c, menu.leaderboardClick);
        leaderboard.interactable = false;

        // The dark background and every window below start inactive under the canvas.
        UI("Dark background", c, false);
        GameObject rate = UI("Rate app window", c, false);
        statics.Add(Label("Title", rate.transform, "Оцените нашу игру!"));
        statics.Add(Label("Text", Btn("Rate", rate.transform, menu.rateClick).transform, "ОЦЕНИТЬ"));
        statics.Add(Label("Text", Btn("Don't disturb", rate.transform, menu.dontDisturbClick).transform, "Нет, спасибо"));
        statics.Add(Label("Text", Btn("Maybe later", rate.transform, menu.maybeLaterClick).transform, "Может быть, позже"));
        GameObject privacy = UI("Privacy policy window", c, false);
        statics.Add(Label("Title", privacy.transform, "Политика конфиденциальности"));
        statics.Add(Label("Text", Btn("Read", privacy.transform, menu.readPrivacyPolicy).transform, "ЧИТАТЬ"));
        Btn("Close", privacy.transform, menu.closePrivacyPolicy);
        GameObject adWindow = UI("Ad window", c, false);
        Btn("Page button", adWindow.transform, menu.tactumPageClick);
        Btn("Close", adWindow.transform, menu.closeAdWindow);
        GameObject thanks = UI("Thanks window", c, false);
        statics.Add(Label("Text", thanks.transform, "Вот ваша награда"));
        Btn("Close", thanks.transform, menu.closeThanksWindow);
        GameObject exit = UI("Exit window", c, false);
        statics.Add(Label("Text", exit.transform, "Нажмите снова, чтобы выйти"));
        GameObject loadWindow = UI("Load window", c, false);
        statics.Add(Label("Text", loadWindow.transform, "Загрузка"));

        // Panels stand off screen (z 1000) until their appearance clip brings them in.
        GameObject levels = Panel("Levels", c, menu);
        // Level buttons sit in a Grid under the Levels panel, so their paths read
        // "Canvas/Levels/Grid/Level n".
        GameObject grid = UI("Grid", levels.transform);
        Sprite emptyStar = Art("empty star");
        for (int i = 1; i <= LevelSelect.normalLevelsNum; i++)
        {
            // A for loop's variable is shared by all its lambdas; without this copy every button
            // would call startLevel with normalLevelsNum + 1.
            int level = i;
            Button b = Btn("Level " + i, grid.transform, () => ls.startLevel(level));
            b.interactable = false;
            Label("Text", b.transform, "" + i);
            GameObject stars = UI("Stars", b.transform);
            // All three star images start with the same empty-star sprite.
            foreach (string star in new[] { "First star", "Second star", "Third star" })
                Add<Image>(UI(star, stars.transform)).sprite = emptyStar;
        }

        GameObject endless = Panel("Infinity levels", c, menu);
        for (int i = 1; i <= LevelSelect.endlessLevelsNum; i++)
        {
            // The same copy as for normal levels, giving startEndlessLevel the numbers 1 to
            // endlessLevelsNum.
            int level = i;
            Button b = Btn("Endless level " + i, endless.transform, () => ls.startEndlessLevel(level));
            b.interactable = false;
            Label("Best score", b.transform, "");
        }
        // Total score holds its own "Best score" label beside the per-level ones.
        Label("Best score", UI("Total score", endless.transform).transform, "");

        GameObject shopPanel = Panel("Shop and upgrades", c, menu);
        // The shop script sits on its panel; the ball shop starts shown, upgrades and coins shop
        // hidden.
        ShopAndUpgrades shop = Add<ShopAndUpgrades>(shopPanel);
        Transform top = UI("Top panel", shopPanel.transform).transform;
        Label("Value", UI("Stars", top).transform, "");
        Add<Animator>(Label("Value", UI("Coins", top).transform, "").gameObject);
        GameObject buttons = UI("Buttons panel", shopPanel.transform);
        GameObject ballShop = UI("Ball shop", shopPanel.transform);
        GameObject upgrades = UI("Upgrades", shopPanel.transform, false);
        Btn("Ball shop button", buttons.transform, shop.shopClick);
        Btn("Upgrades button", buttons.transform, shop.upgradesClick);
        GameObject coinsShop = UI("Coins shop", shopPanel.transform, false);
        // The coins shop button sits on the panel itself, while the coins shop's close and video
        // buttons sit inside the hidden coins shop.
        Btn("Coins shop button", shopPanel.transform, shop.coinsShopClick);
        Btn("Close", coinsShop.transform, shop.coinsShopClose);
        GameObject shopVideo = Btn("Video button", coinsShop.transform, ads.rewardedVideoClick).gameObject;
        // This counter and the main menu's video counter both go into menu.videoRewards.
        GameObject shopCounter = UI("Video counter", shopVideo.transform);
        Label("Value", shopCounter.transform, "");
        shop.shop = ballShop;
        shop.upgrades = upgrades;
        shop.coinsShop = coinsShop;
        shop.ls = ls;
        shop.smallButtonClick = Clip("small button click");
        shop.coinDrop = Clip("coin drop");
        shop.pressedColor = new Color(0.8f, 0.8f, 0.8f);

        PlayerBalls balls = Add<PlayerBalls>(ballShop);
        // Eleven sprites, "ball 0" to "ball 10", the same count as the skin materials built for
        // levels.
        balls.ballsSprites = Enumerable.Range(0, 11).Select(i => Art("ball " + i)).ToArray();
        balls.currSprite = Add<Image>(UI("Current ball", ballShop.transform));
        balls.leftSprite = Add<Image>(UI("Left ball", ballShop.transform));
        balls.rightSprite = Add<Image>(UI("Right ball", ballShop.transform));
        Btn("Left button", ballShop.transform, balls.toLeftBall);
        Btn("Right button", ballShop.transform, balls.toRightBall);
        GameObject buy = Btn("Buy button", ballShop.transform, balls.chooseSkin).gameObject;
        statics.Add(Label("Text", buy.transform, "Купить"));
        Label("Big text", buy.transform, "");
        GameObject coinPic = UI("Coin pic", buy.transform);
        Add<Image>(coinPic);
        Label("Value", coinPic.transform, "");
        balls.buyButton = buy;
        GameObject chars = UI("Characteristics", ballShop.transform);
        // Each characteristic row gets a five-segment Scale.
        foreach (string stat in new[] { "Lifes", "Speed", "Duration", "Luck" }) Segments(UI(stat, chars.transform).transform);
        balls.charsImage = chars;
        balls.smallButtonClick = Clip("small button click");
        balls.chooseSound = Clip("choose");
        balls.buySound = Clip("buy");
        balls.ls = ls;
        balls.translator = translator;
        balls.star = Art("star");
        balls.coin = Art("coin");
        balls.green = new Color(0.36f, 1f, 0.25f);
        balls.lightGrey = new Color(0.8f, 0.8f, 0.8f);
        balls.blocked = new Color(0.3f, 0.3f, 0.3f);

        BonusUpgrades bonusUpgrades = Add<BonusUpgrades>(upgrades);
        // Row order sets the index upgradeClick receives: 0 acceleration, 1 slowing, 2 life.
        string[] rows = { "Acceleration bonus", "Slowing bonus", "Life bonus" };
        for (int i = 0; i < rows.Length; i++)
        {
            // Copied for the same reason as the level numbers, so each button passes its own row.
            int row = i;
            Transform r = UI(rows[i], upgrades.transform).transform;
            GameObject up = Btn("Upgrade button", r, () => bonusUpgrades.upgradeClick(row)).gameObject;
            statics.Add(Label("Text", up.transform, "Улучшить"));
            statics.Add(Label("Big text", up.transform, "Максимум"));
            Label("Value", UI("Coin pic", up.transform).transform, "");
            Segments(r);
        }
        bonusUpgrades.buySound = Clip("buy");
        bonusUpgrades.green = new Color(0.36f, 1f, 0.25f);
        bonusUpgrades.lightGrey = new Color(0.8f, 0.8f, 0.8f);

        GameObject statisticsPanel = Panel("Statistics", c, menu);
        Statistics st = Add<Statistics>(statisticsPanel);
        statics.Add(Label("Title", statisticsPanel.transform, "Общая статистика"));
        Text Figure(string name) => Label(name, statisticsPanel.transform, "");
        st.totalStars = Figure("Total stars");
        st.totalCoins = Figure("Total coins");
        st.totalSkins = Figure("Total balls");
        st.bonusesPickUp = Figure("Bonuses picked up");
        st.cutOffTerritory = Figure("Cut off territory");
        st.lostLifes = Figure("Lost lives");
        st.totalDistance = Figure("Total distance");
        st.maxMultiplier = Figure("Max multiplier");
        st.maxCoins = Figure("Max coins");
        st.maxCutOffTerritory = Figure("Max cut off territory");
        st.maxTimeBonus = Figure("Max time bonus");
        st.maxBonusesPickUp = Figure("Max bonuses picked up");

        menu.buttonPress = Clip("button press");
        menu.smallButtonPress = Clip("small button press");
        menu.backButtonPress = Clip("back button press");
        menu.levels = levels;
        menu.infinityLevels = endless;
        menu.shopAndUpgrade = shopPanel;
        menu.statistics = statisticsPanel;
        menu.adWindow = adWindow;
        menu.thanksWindow = thanks;
        menu.languageText = languageText;
        // leftUI gathers every main button except Achievements and Leaderboard, which form
        // rightUI.
        menu.leftUI = new[] { levelsButton, endlessButton, upgradesButton, statisticsButton, settings, videoButton, extra };
        menu.rightUI = new[] { achievements.gameObject, leaderboard.gameObject };
        menu.exitWindow = exit;
        // These are the Images that Btn added to the Levels and Infinity buttons.
        menu.polygons = new[] { levelsButton.GetComponent<Image>(), endlessButton.GetComponent<Image>() };
        menu.videoRewards = new[] { shopCounter, videoCounter };

        // Both arrays are sized to the level counts; no entries are set here.
        ls.levels = new GameObject[LevelSelect.normalLevelsNum];
        ls.endlessLevels = new GameObject[LevelSelect.endlessLevelsNum];
        ls.levelsWindow = levels;
        ls.endlessLevelsWindow = endless;
        ls.loadWindow = loadWindow;
        // In the menu both common windows are the level panels themselves.
        ls.commonWindow = levels;
        ls.endlessCommonWindow = endless;
        ls.buttonPress = Clip("button press");
        ls.fullStar = Art("full star");

        // Shared with Level, so both scenes' sound scripts get the same sprites.
        SoundButtons(sounds, musicButton, soundButton);

        translator.staticText = statics.ToArray();
        // The menu has no text meshes to translate, so the array is empty rather than null.
        translator.staticTextMesh = new TextMesh[0];

        // The six round buttons get a 200 by 200 size, which the active command shows.
        foreach (GameObject b in new[] { levelsButton, endlessButton, upgradesButton, statisticsButton, achievements.gameObject, leaderboard.gameObject })
            b.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
        // Upgrades and Statistics go in the high list, Achievements and Leaderboard in the small
        // one.
        scaler.highKoefObjects = new[] { upgradesButton, statisticsButton };
        scaler.smallKoefObjects = new[] { achievements.gameObject, leaderboard.gameObject };
        scaler.levelsButton = levelsButton;
        scaler.endlessButton = endlessButton;
    }

    static void SoundButtons(Sounds sounds, GameObject musicButton, GameObject soundButton)
    {
        // Four on and off sprites plus the two buttons that the clickMusic and clickSound handlers
        // belong with.
        sounds.spriteMusic = Art("music");
        sounds.spriteNoMusic = Art("no music");
        sounds.spriteSound = Art("sound");
        sounds.spriteNoSound = Art("no sound");
        sounds.musicButton = musicButton;
        sounds.soundButton = soundButton;
    }

    static GameObject Panel(string name, Transform parent, Menu menu)
    {
        GameObject panel = UI(name, parent);
        // The cHid clips set this same z 1000 and cApp sets 0, so hiding returns a panel exactly
        // to where it starts.
        panel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 1000);
        // This Animator is the one Clips drives through the panel's cApp and cHid states.
        Add<Animator>(panel);
        // Every panel's Back button calls menu.hidingAnimation.
        Btn("Back button", panel.transform, menu.hidingAnimation);
        return panel;
    }

    /// <summary>A "Scale" of five segment images.</summary>
    static void Segments(Transform parent)
    {
        // Segments are named "Segment 1" to "Segment 5" under a child called Scale.
        GameObject scale = UI("Scale", parent);
        for (int i = 0; i < 5; i++) Add<Image>(UI("Segment " + (i + 1), scale.transform));
    }

    // ---- levels (build index 1-5 endless, 6-45 levels 1-40) ----

    /// <summary>Enemy kinds; each appears in some level.</summary>
    enum Kind { Sea, Land, Spiked, Trap, Vanishing, Strong, StrongSpecial }

    static void Level(int index)
    {
        // Indices 1 to endlessLevelsNum are endless levels numbered as the index; higher ones are
        // numbered levels counted from 1, so with five endless levels index 6 is level 1 and index
        // 45 level 40.
        bool endless = index <= LevelSelect.endlessLevelsNum;
        int level = endless ? index : index - LevelSelect.endlessLevelsNum;

        // KeepObject renames the first one to "Music player" and keeps it across scenes.
        GameObject musicPlayer = Obj("Music");
        musicPlayer.tag = "Music";
        Add<AudioSource>(musicPlayer);
        Add<KeepObject>(musicPlayer);

        GameObject skins = Obj("Skins storage");
        // Eleven skin materials, one for each ball sprite in the menu's shop.
        Add<SkinsStorage>(skins).skins = Enumerable.Range(0, 11).Select(i => Mat("skin " + i)).ToArray();
        Add<CloudSave>(skins);
        Obj("Light", null, 20, 20, 15);
        Add<EllipsoidParticleEmitter>(Obj("Explosion"));
        // Parked at (-50, 0, -50), well outside the field, like the template tile.
        GameObject bonusExplosion = Obj("Explosion (bonus)", null, -50, 0, -50);
        Add<EllipsoidParticleEmitter>(bonusExplosion);

        // Display, its texts and the pause canvas.
        GameObject textAndSprites = Obj("Text and sprites");
        // Display's object is tagged Text; its children below form the HUD.
        textAndSprites.tag = "Text";
        Display display = Add<Display>(textAndSprites);
        display.endlessMode = endless;
        Transform ts = textAndSprites.transform;
        GameObject canvasObject = UI("Canvas", ts);
        // The pause canvas, also handed to PlayerController and to each enemy's RotateMaterial.
        Canvas pauseCanvas = Add<Canvas>(canvasObject);
        Add<XonixCoins>(canvasObject);
        LevelSelect ls = Add<LevelSelect>(canvasObject);
        Translator translator = Add<Translator>(canvasObject);
        PauseMenu pause = Add<PauseMenu>(canvasObject);
        UnityAds ads = Add<UnityAds>(canvasObject);
        ControlSettings cs = Add<ControlSettings>(canvasObject);
        Transform c = canvasObject.transform;

        // Show reads Lifes, Progress and both timers by these names for its HUD lines.
        Mesh("Lifes", ts);
        Add<Timer>(Mesh("Timer (acceleration)", ts).gameObject);
        Add<Timer>(Mesh("Timer (slowing)", ts).gameObject);
        Mesh("Progress", ts);
        // Only endless levels fill in the level text.
        Mesh("Level", ts, endless ? "Уровень " + level : "");
        display.fps = Mesh("FPS", ts);
        // Slowing and Acceleration start hidden and are fetched by name further down for the bonus
        // templates.
        UI("Slowing", ts, false);
        UI("Acceleration", ts, false);

        UI("Dark background", c);
        GameObject pauseButton = Btn("Pause button", c, pause.clickPause).gameObject;
        GameObject pauseMenu = UI("Pause menu", c);
        // The start buttons are shown first; the pause buttons start hidden, and both sets go to
        // the pause script below.
        GameObject startButtons = UI("Start buttons", pauseMenu.transform);
        Btn("Play button", startButtons.transform, pause.clickPlay);
        Btn("Control settings button", startButtons.transform, pause.clickSettings);
        Btn("Menu button", startButtons.transform, ls.loadMenu);
        GameObject pauseButtons = UI("Pause buttons", pauseMenu.transform, false);
        Btn("Play button", pauseButtons.transform, pause.clickPlay);
        Btn("Restart button", pauseButtons.transform, pause.clickRestart);
        Btn("Menu button", pauseButtons.transform, ls.loadMenu);
        // Kept so the tutorial can be given this button.
        Button pauseSettings = Btn("Control settings button", pauseButtons.transform, pause.clickSettings);
        // Only endless levels get a current score in the pause menu.
        if (endless) pause.currScore = Mesh("Current score", pauseMenu.transform);

        GameObject controlSettings = UI("Control settings", c, false);
        Mesh("Text", UI("Menu border", controlSettings.transform).transform, "Выберите тип управления");
        GameObject joystickSettings = UI("Joystick settings", c, false);
        Mesh("Text", joystickSettings.transform, "Перетяните джойстик в удобное для вас место");
        // Its value changes are routed to the joystick's scaleJoystick once the joystick exists.
        Slider slider = Add<Slider>(UI("Slider", joystickSettings.transform));

        GameObject timerAfterPause = Obj("Timer after pause", c);
        Add<TextMesh>(timerAfterPause);
        // Clips skips animators that are disabled or not active in hierarchy, so the countdown's
        // timerAfterPause event at 1 s and its close at 2 s fire only after both are switched on,
        // timed from that moment.
        Add<Animator>(timerAfterPause).enabled = false;
        Add<AnimationEventScript>(timerAfterPause);
        timerAfterPause.SetActive(false);

        GameObject lastChance = UI("Last chance window", c, false);
        Mesh("Title", UI("Menu border", lastChance.transform).transform, "Посмотрите видео, чтобы получить жизнь");
        // This Animator is enabled but under the inactive window, so the closeLastChanceWindow
        // event Clips sends at 5 s is timed from when the window opens, and restarts each time it
        // reopens.
        GameObject loadAnim = Obj("Load anim", lastChance.transform);
        Add<Animator>(loadAnim);
        Add<AnimationEventScript>(loadAnim);
        Add<AudioSource>(loadAnim);
        GameObject play = Btn("Play button", lastChance.transform, ads.lastChanceVideoClick).gameObject;
        Add<Image>(UI("Sprite", play.transform));

        GameObject loadWindow = UI("Load window", c, false);
        Mesh("Title", UI("Menu border", loadWindow.transform).transform, "Загрузка");

        GameObject musicAndSfx = UI("Music and SFX", c);
        // This canvas is the sound canvas handed to the player, the tile template, the bonuses and
        // the enemies.
        Canvas sfxCanvas = Add<Canvas>(musicAndSfx);
        Sounds sounds = Add<Sounds>(musicAndSfx);
        SoundButtons(sounds, Btn("Music button", musicAndSfx.transform, sounds.clickMusic).gameObject,
            Btn("Sound button", musicAndSfx.transform, sounds.clickSound).gameObject);

        // Win or lose hangs under the display object rather than the pause canvas, and starts
        // hidden.
        GameObject winOrLose = UI("Win or lose", ts, false);
        display.title = Mesh("Title", winOrLose.transform).gameObject;
        GameObject winMenu = Btn("Menu button", winOrLose.transform, ls.loadMenu).gameObject;
        UI("Ball unlocked", winMenu.transform, false);
        Btn("Restart button", winOrLose.transform, pause.clickRestart);
        Button next = Btn("Next level button", winOrLose.transform, ls.nextLevel);
        // Next level starts non-interactable.
        next.interactable = false;
        // Endless levels show a total score; numbered levels get three star slots, each with a
        // hidden animated Star and a hidden bonus-coins text.
        if (endless) Mesh("Total score", winOrLose.transform);
        else
        {
            GameObject stars = UI("Stars", winOrLose.transform);
            foreach (string star in new[] { "First star", "Second star", "Third star" })
            {
                GameObject s = UI(star, stars.transform);
                Add<Animator>(UI("Star", s.transform, false));
                GameObject coins = UI("Coins", s.transform, false);
                Mesh("Bonus coins", coins.transform);
            }
        }

        // Tasks, before the field, whose first progress check reads them.
        TaskSystem tasks = null;
        if (!endless)
        {
            // Only numbered levels have tasks; in endless levels tasks stays null and is handed on
            // as null to the field manager, bonuses, display and player.
            tasks = Add<TaskSystem>(Obj("Task Controller"));
            foreach (string area in new[] { "Yellow selected area", "Red selected area" })
            {
                GameObject a = Obj(area);
                // Each selected area gets a particle child and a Plane.
                Add<ParticleSystem>(Obj("Particles", a.transform));
                Obj("Plane", a.transform);
            }
            foreach (string task in new[] { "First task", "Second task" })
            {
                // Both task objects start at the origin with a progress text and two sprite
                // renderers.
                GameObject t = Obj(task, null, 0, 0, 0);
                Mesh("Task progress", t.transform);
                Add<SpriteRenderer>(Obj("Task status", t.transform));
                Add<SpriteRenderer>(Obj("Zone", t.transform));
            }
            GameObject info = Obj("Info about tasks");
            // Info about tasks has Main, First and Second parts, each with a Text mesh.
            foreach (string part in new[] { "Main", "First", "Second" }) Mesh("Text", Obj(part, info.transform).transform);
            tasks.ls = ls;
            tasks.fullStar = Art("full star");
            tasks.completed = Art("completed");
            tasks.failed = Art("failed");
            tasks.warning = Art("warning");
            tasks.yellowZone = Art("yellow zone");
            tasks.redZone = Art("red zone");
            tasks.translator = translator;
        }

        // The ball.
        GameObject player = Scale(Obj("Player", null, 20, 0.28f, 2), 0.56f);
        // The ball starts at x 20, z 2, on the Down land strip, scaled to 0.56.
        player.tag = "Player";
        player.layer = 17;
        Add<MeshRenderer>(player);
        Add<Rigidbody>(player);
        Box(player, 1, 1, 1);
        // Kept as pc and wired to the joystick, the field, the enemies and the control buttons
        // below.
        PlayerController pc = Add<PlayerController>(player);
        Add<Timer>(player);
        Add<EllipsoidParticleEmitter>(player);
        Obj("Shield", player.transform).SetActive(false);

        // The camera looks down on the field; the joystick stands in front of it.
        GameObject cam = Obj("Camera", null, 20, 28, 15);
        // Turned 90 degrees about x, the camera at height 28 looks straight down on the field
        // centre at x 20, z 15.
        cam.transform.localRotation = Quaternion.Euler(90, 0, 0);
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        Add<GameCamera>(cam);
        JoystickController jc = Add<JoystickController>(cam);
        // The joystick is a child of the camera at a fixed local offset with no rotation of its
        // own, so it moves with the camera.
        GameObject joystick = Scale(Obj("Joystick", cam.transform, -3.3f, -1.2f, 5.25f), 0.5f);
        joystick.transform.localRotation = Quaternion.identity;
        GameObject stick = Obj("stick", joystick.transform);
        stick.transform.localRotation = Quaternion.identity;
        Box(stick, 1, 1, 0.2f);
        // Local helper: each joystick sprite is white at 60 percent opacity.
        SpriteRenderer Arrow(GameObject go)
        {
            SpriteRenderer sr = Add<SpriteRenderer>(go);
            sr.color = new Color(1, 1, 1, 0.6f);
            return sr;
        }
        jc.srStick = Arrow(stick);
        // The four arrows stand 1.3 units from the stick's centre along the joystick's own axes.
        jc.up = Arrow(Obj("Up", joystick.transform, 0, 1.3f, 0));
        jc.down = Arrow(Obj("Down", joystick.transform, 0, -1.3f, 0));
        jc.left = Arrow(Obj("Left", joystick.transform, -1.3f, 0, 0));
        jc.right = Arrow(Obj("Right", joystick.transform, 1.3f, 0, 0));
        jc.game = pause;
        jc.pc = pc;
        // Connects the joystick settings slider to this joystick's scale.
        slider.onValueChanged.AddListener(jc.scaleJoystick);

        // The field: its controller first, then the colliders that look up its tiles.
        GameObject field = Obj("Field", null, -50, 0, -50);
        // The Field object is the tile template: fm.tilePrefab points at it, it is parked at (-50,
        // 0, -50), and Show skips it by name. Because it has a FieldPiece, Clips runs its tile
        // clips in scaled time unless its Animator is set to unscaled.
        field.tag = "Field";
        Add<Animator>(field);
        FieldPiece piece = Add<FieldPiece>(field);
        Add<MeshRenderer>(Obj("Top", field.transform));
        Add<MeshRenderer>(Obj("Bottom", field.transform));
        GameObject fieldController = Obj("Field Controller", null, 4, 0, 27);
        FieldManager fm = Add<FieldManager>(fieldController);
        ScoreManager sm = null;
        // Endless levels put ScoreManager and its texts on the same controller; numbered levels
        // get InitialFieldData instead.
        if (endless)
        {
            sm = Add<ScoreManager>(fieldController);
            sm.scoreText = Mesh("Score", ts);
            sm.highScoreText = Mesh("Best score", ts);
            GameObject timeBonus = Mesh("Time bonus", ts).gameObject;
            Add<Animator>(timeBonus);
            sm.timeBonusText = timeBonus;
            sm.coinDrop = Clip("coin drop");
            // The level's coin count starts at "0"; the new-coins value starts empty.
            GameObject coins = UI("Coins", ts);
            Add<Animator>(coins);
            Label("Value", UI("New coins", coins.transform).transform, "");
            Label("Value", UI("CoinsOfLevel", coins.transform).transform, "0");
        }
        else fm.ifd = Add<InitialFieldData>(fieldController);
        // The collider template is parked at (-50, 0, -60) with tag Collider and becomes
        // cm.tilePrefab; its Collider script is given the field manager.
        GameObject originalCollider = Obj("Original collider", null, -50, 0, -60);
        originalCollider.tag = "Collider";
        originalCollider.layer = 12;
        Box(originalCollider, 1, 1, 1);
        Add<Collider>(originalCollider).fm = fm;
        // Stands at the same x 4, z 27 as Field Controller.
        CollidersManager cm = Add<CollidersManager>(Obj("Colliders Controller", null, 4, 0, 27));
        cm.tilePrefab = originalCollider;

        // The field manager gets the tile template, the ball's controller, the colliders manager,
        // LevelSelect and tasks; tasks gets the manager back only when it exists.
        fm.tilePrefab = field;
        fm.field = pc;
        fm.collider = cm;
        fm.ls = ls;
        fm.ts = tasks;
        if (tasks != null) tasks.fm = fm;

        // These fields are set on the template tile.
        piece.canvas = sfxCanvas;
        piece.rotate_mark = Clip("rotate mark");
        piece.pieceHit = Clip("piece hit");
        piece.cursor = player;
        piece.mark = Mat("mark");
        piece.land = Mat("land");
        piece.sea = Mat("sea");
        piece.player = pc;
        piece.cm = cm;

        // Bonuses: templates under an inactive root, as prefabs.
        GameObject prefabs = Obj("Prefabs");
        // Deactivating the root makes every template under it inactive in hierarchy, so Clips does
        // not run their animators and Show does not draw them.
        prefabs.SetActive(false);
        // The hidden HUD objects made earlier, found by name, become each bonus's slow and accel
        // targets.
        GameObject slowing = textAndSprites.transform.Find("Slowing").gameObject;
        GameObject acceleration = textAndSprites.transform.Find("Acceleration").gameObject;
        // Each bonus template gets tag Bonus, scale 0.6, a gravity Rigidbody, a disabled Animator
        // and a Bonus script wired to the sound canvas, tasks and HUD objects.
        GameObject BonusTemplate(string name)
        {
            GameObject b = Scale(Obj(name, prefabs.transform), 0.6f);
            b.tag = "Bonus";
            b.layer = 13;
            Add<Rigidbody>(b).useGravity = true;
            Box(b, 1, 1, 1);
            Add<Animator>(b).enabled = false;
            Bonus bonus = Add<Bonus>(b);
            bonus.canvas = sfxCanvas;
            bonus.bonus_destroy = Clip("bonus destroy");
            bonus.slow = slowing;
            bonus.accel = acceleration;
            bonus.ts = tasks;
            Obj("Bonus mark", b.transform);
            return b;
        }
        GenerateBonus generator = Add<GenerateBonus>(Obj("Bonus Generator"));
        generator.life = BonusTemplate("Life");
        generator.slowing = BonusTemplate("Slowing enemies");
        generator.acceleration = BonusTemplate("Player acceleration");
        // The spike template is handed to every trap enemy as its originalSpike.
        GameObject spike = Obj("Spike", prefabs.transform);
        spike.tag = "Spike";
        spike.layer = 15;
        Box(spike, 0.8f, 1, 0.8f);
        Add<Animator>(spike);

        // Enemies.
        var kinds = new List<Kind> { Kind.Sea };
        // Endless level n adds kinds 1 to n after the first sea enemy: level 1 has Sea and Land,
        // level 5 Sea, Land, Spiked, Trap, Vanishing and Strong.
        if (endless) kinds.AddRange(Enumerable.Range(0, level).Select(i => (Kind)(i + 1)));
        else if (level >= 3) kinds.Add((Kind)((level - 3) % 7));
        // Levels from 10 on add one more sea enemy, so level 10 has three sea enemies and level 11
        // has Sea, Land and Sea.
        if (!endless && level >= 10) kinds.Add(Kind.Sea);
        // Endless levels pass null and keep every candidate; numbered levels screen the candidates
        // against that level's starting shapes.
        List<Vector2> free = FreeCells(endless ? null : new InitialFieldData(), level);
        // Incremented for every enemy, so number is each enemy's 1-based place in the list,
        // whatever its kind.
        int trapNum = 0;
        for (int i = 0; i < kinds.Count; i++)
        {
            Kind kind = kinds[i];
            // Land enemies stand on the bottom land strip at x 8 + 4i, z 1.5, so a Land enemy at
            // index 1 sits at (12, 1.5); the others take free cells by index, wrapping round when
            // there are more enemies than cells.
            Vector2 at = kind == Kind.Land ? new Vector2(8 + 4 * i, 1.5f) : free[i % free.Count];
            MakeEnemy(kind, at, ++trapNum, sfxCanvas, pauseCanvas, pc, fm, spike);
        }

        // Border land, the border colliders that enemies bounce off, the walls and the ground.
        foreach (var (name, x, z) in new[] { ("Down land", 20f, 2f), ("Up land", 20f, 28f), ("Left land", 2f, 15f), ("Right land", 38f, 15f) })
        {
            // Four land strips surround the field, centred just below ground level and tagged
            // Land.
            GameObject land = Obj(name, null, x, -0.5f, z);
            land.tag = "Land";
            Add<MeshRenderer>(land);
        }
        foreach (var (x, z, sx, sz) in new[] { (20f, 3f, 35f, 1f), (20f, 27f, 35f, 1f), (3f, 15f, 1f, 25f), (37f, 15f, 1f, 25f) })
        {
            // Inner border colliders sit just inside the land strips: 35 wide along z 3 and z 27,
            // 25 deep along x 3 and x 37.
            GameObject border = Obj("Collider", null, x, 0, z);
            border.layer = 11;
            Box(border, sx, 1, sz);
        }
        // Outer walls 2 high enclose everything, and the ground box lies below at height -1.3.
        foreach (var (x, z, sx, sz) in new[] { (20f, 0f, 42f, 1f), (20f, 30f, 42f, 1f), (0f, 15f, 1f, 32f), (40f, 15f, 1f, 32f) })
            Box(Obj("Wall", null, x, 0.3f, z), sx, 2, sz);
        Box(Obj("Ground", null, 20, -1.3f, 15), 44, 2, 34);

        // Inspector fields.
        display.win_or_lose = winOrLose;
        display.pauseButton = pauseButton;
        // Display's pause is the whole pause canvas, while pause.pauseMenu below is only the menu
        // under it.
        display.pause = canvasObject;
        display.joystick = joystick;
        display.nextLevel = next;
        display.fm = fm;
        display.loseSound = Clip("lose");
        display.winSound = Clip("win");
        display.sfx = sounds;
        display.ts = tasks;

        pause.pauseMenu = pauseMenu;
        pause.pauseButton = pauseButton;
        pause.joystick = joystick;
        pause.startButtons = startButtons;
        pause.pauseButtons = pauseButtons;
        pause.cs = cs;
        pause.timerAfterPause = timerAfterPause;
        pause.pc = pc;

        cs.pauseMenu = pauseMenu;
        cs.joystick = joystick;
        cs.stick = stick;
        cs.slider = slider;
        cs.joystickSettings = joystickSettings;
        cs.settings = controlSettings;
        // Swipe runs cs.swipeChoose and then sets the player's control type to "Swipe"; OK does
        // the same after cs.clickOk with "Joystick".
        Btn("Swipe button", controlSettings.transform, cs.swipeChoose, () => pc.setTypeControl("Swipe"));
        Button joystickButton = Btn("Joystick button", controlSettings.transform, cs.activateJoystickSettings);
        Add<Animator>(joystickButton.gameObject);
        Btn("OK button", joystickSettings.transform, cs.clickOk, () => pc.setTypeControl("Joystick"));

        ls.loadWindow = loadWindow;
        // In a level the common window is the pause menu, and the load window is the level's own.
        ls.commonWindow = pauseMenu;
        ls.buttonPress = Clip("button press");
        translator.staticText = new Text[0];
        translator.staticTextMesh = new TextMesh[4];

        pc.canvas = sfxCanvas;
        pc.change_land = Clip("change land");
        pc.dead = Clip("dead");
        pc.pause = pauseCanvas;
        // The player gets the camera object and the pause canvas.
        pc.camera = cam;
        pc.ts = tasks;
        pc.fm = fm;

        // Only numbered levels 1 and 2 get a tutorial under the pause canvas.
        if (!endless && level <= 2)
        {
            GameObject tutorialObject = Obj("Tutorial", c);
            Add<Animator>(tutorialObject);
            GameObject background = UI("Background", tutorialObject.transform, false);
            Label("Text", background.transform, "");
            foreach (string part in new[] { "Arrow", "Tap", "Finger" }) Obj(part, tutorialObject.transform);
            Tutorial tutorial = Add<Tutorial>(tutorialObject);
            tutorial.bigLand1 = Mat("big land 1");
            tutorial.bigLand2 = Mat("big land 2");
            // Highlight materials for sea, land and enemy.
            tutorial.sea = Mat("highlighted sea");
            tutorial.land = Mat("highlighted land");
            tutorial.enemy = Mat("highlighted enemy");
            tutorial.csButton = pauseSettings.gameObject;
            // The pause menu's control settings button gets an Animator and goes to the tutorial
            // along with the joystick button.
            Add<Animator>(pauseSettings.gameObject);
            tutorial.joystickButton = joystickButton.gameObject;
        }
    }

    /// <summary>
    /// Sea cells for enemies, outside the level's starting shapes (the inside of a frame is sea):
    /// the fixed candidates first, then every fourth cell of the grid.
    /// </summary>
    static List<Vector2> FreeCells(InitialFieldData data, int level)
    {
        // Nine fixed (row, col) cells come first, then every fourth row 0 to 20 and column 0 to
        // 32; Distinct drops the repeats (16, 20) and (12, 4) but keeps their first place, so the
        // fixed cells are tried first.
        var candidates = new[] { (4, 26), (16, 20), (10, 12), (14, 28), (6, 6), (18, 8), (8, 18), (20, 30), (12, 4) }
            .Concat(from row in Enumerable.Range(0, 6) from col in Enumerable.Range(0, 9) select (4 * row, 4 * col)).Distinct();
        // Templates are looked up by level - 1 + endlessLevelsNum, so with five endless levels
        // level 1 reads entry 5; corners holds two Vector2 per shape, with x the row and y the
        // column of opposite corners.
        ArrayList corners = data?.getCoordsOfTemplates(level - 1 + LevelSelect.endlessLevelsNum);
        ArrayList shapes = data?.getTemplates(level - 1 + LevelSelect.endlessLevelsNum);
        bool Covered(int row, int col)
        {
            for (int i = 0; corners != null && i + 1 < corners.Count; i += 2)
            {
                Vector2 a = (Vector2)corners[i], b = (Vector2)corners[i + 1];
                // A type 0 shape is a frame whose inside, two cells in from each edge, stays free;
                // every other cell within one cell of the shape's box is covered. With a frame
                // from (5, 5) to (15, 15), (10, 10) is free, (6, 10) covered and (17, 10) free.
                bool insideFrame = (int)shapes[i / 2] == 0 && row >= a.x + 2 && row <= b.x - 2 && col >= a.y + 2 && col <= b.y - 2;
                if (!insideFrame && row >= a.x - 1 && row <= b.x + 1 && col >= a.y - 1 && col <= b.y + 1) return true;
            }
            return false;
        }
        // Converts (row, col) to world x = 4 + col, z = 26 - row, which Show's Cell maps back: (4,
        // 26) becomes (30, 22).
        return candidates.Where(p => !Covered(p.Item1, p.Item2)).Select(p => new Vector2(4 + p.Item2, 26 - p.Item1)).ToList();
    }

    static Enemy MakeEnemy(Kind kind, Vector2 at, int number, Canvas sfx, Canvas pause, PlayerController pc, FieldManager fm, GameObject spike)
    {
        // Strong and StrongSpecial share one name; Sea is the fallback.
        string name = kind == Kind.Land ? "Land enemy" : kind == Kind.Spiked ? "Spiked sea enemy" : kind == Kind.Vanishing ? "Vanishing enemy"
            : kind == Kind.Strong || kind == Kind.StrongSpecial ? "Strong spiked sea enemy" : kind == Kind.Trap ? "Trap enemy" : "Sea enemy";
        // Every enemy stands at height 0.35 with scale 0.6.
        GameObject go = Scale(Obj(name, null, at.x, 0.35f, at.y), 0.6f);
        // Only Land enemies are tagged Land_enemy, which Show draws as L; every other kind is
        // tagged Sea_enemy.
        go.tag = kind == Kind.Land ? "Land_enemy" : "Sea_enemy";
        go.layer = kind == Kind.Land ? 9 : 10;
        Add<Rigidbody>(go);
        Box(go, 1, 1, 1);
        // StrongSpecial gets a second, wider trigger box, 1.4 across, besides its solid one.
        if (kind == Kind.StrongSpecial) Box(go, 1.4f, 1, 1.4f).isTrigger = true;
        // The visible mesh sits on a Material child whose RotateMaterial gets the pause canvas.
        GameObject material = Obj("Material", go.transform);
        MeshRenderer mr = Add<MeshRenderer>(material);
        Add<RotateMaterial>(material).pause = pause;
        Add<EllipsoidParticleEmitter>(Obj("Slowing particles", go.transform));
        Enemy enemy;
        switch (kind)
        {
            case Kind.Land: enemy = Add<LandEnemy>(go); break;
            // The three spiked kinds all go through Spiked for their field manager and hit sound.
            case Kind.Spiked: Spiked(enemy = Add<SpikedEnemy>(go), fm); break;
            case Kind.Strong: Spiked(enemy = Add<StrongSpikedEnemy>(go), fm); break;
            case Kind.StrongSpecial: Spiked(enemy = Add<StrongSpikedEnemy_Special>(go), fm); break;
            case Kind.Trap:
                TrapEnemy trap = Add<TrapEnemy>(go);
                trap.originalSpike = spike;
                trap.spikeCreate = Clip("spike create");
                // The trap's number is the enemy's place in the level's list.
                trap.enemyNum = number;
                enemy = trap;
                break;
            case Kind.Vanishing:
                VanishingEnemy vanishing = Add<VanishingEnemy>(go);
                // Clips drives this Animator: its vanishing and appearing states send setVisible 0
                // or 1 after half a second, counted in unscaled time because the enemy has no
                // FieldPiece.
                vanishing.anim = Add<Animator>(go);
                vanishing.mr = mr;
                enemy = vanishing;
                break;
            default: enemy = Add<SeaEnemy>(go); break;
        }
        // Applies to any enemy whose type is SeaEnemy or derives from it.
        if (enemy is SeaEnemy sea) sea.dangerDist = 0.8f;
        enemy.canvas = sfx;
        enemy.hit = Clip("hit");
        enemy.ball_hit = Clip("ball hit");
        enemy.player = pc;
        // Every enemy gets speed 3 and a random start direction.
        enemy.speed = 3;
        enemy.startVect = Enemy.Vector.Randomize;
        return enemy;
    }

    static void Spiked(Enemy enemy, FieldManager fm)
    {
        // Each check is separate, so an enemy is given the field manager and spiked hit sound by
        // every branch its type matches.
        if (enemy is SpikedEnemy s) { s.fm = fm; s.spikedBallHit = Clip("spiked ball hit"); }
        if (enemy is StrongSpikedEnemy t) { t.fm = fm; t.spikedBallHit = Clip("spiked ball hit"); }
        if (enemy is StrongSpikedEnemy_Special u) { u.fm = fm; u.spikedBallHit = Clip("spiked ball hit"); }
    }
}
