// The engine's part of the game: the three scenes as their scene files would hold them, with only the objects and
// field values that the scripts use, and each button's onClick wired to the method the scripts name for it.
using System;
using LORVIVIO.Economy;
using PrimitivePlus;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Scenes
{
    /// <summary>
    /// Layer index of the tiles. The ball receives it as the mask 1 &lt;&lt; 8 = 256, so both
    /// values must change together.
    /// </summary>
    public const int GroundLayer = 8;
    /// <summary>
    /// All four promo buttons on the game-over panel share this one area: x 340, y 700, 400 wide
    /// and 200 high. Only one of them is meant to show at a time, or they overlap.
    /// </summary>
    public static readonly Rect PromoRect = new Rect(340, 700, 400, 200);

    /// <summary>
    /// The indices are what LoadScene takes. Program loads 0, so Intro is always built first, and
    /// its managers exist before Main or Balls is built.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(0, "Intro", IntroScene);
        Engine.RegisterScene(1, "Main", MainScene);
        Engine.RegisterScene(2, "Balls", BallsScene);
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the local transform as set, so positions given
    /// afterwards are relative to the parent. An object made inactive here stays hidden until a
    /// script activates it.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        if (!active)
            go.SetActive(false);
        return go;
    }

    /// <summary>
    /// A sprite carries only a name, which ScreenText prints next to the button that shows it.
    /// </summary>
    static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>
    /// Every material uses the Standard shader and differs only by name. The ball's material name
    /// is what ScreenText reports as the ball in play.
    /// </summary>
    static Material Paint(string name)
    {
        return new Material(Shader.Find("Standard")) { name = name };
    }

    /// <summary>
    /// Every visible model is the same PrimitivePlus cube, told apart only by name, position, scale
    /// and material. It gets no collider; callers add one where needed.
    /// </summary>
    static GameObject Model(string name, Transform parent, Vector3 localPosition, Material material)
    {
        GameObject go = Obj(name, parent);
        go.transform.localPosition = localPosition;
        go.AddComponent<MeshFilter>().sharedMesh = PrimitivePlusMeshes.GetMeshType(PrimitivePlusType.Cube);
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        return go;
    }

    /// <summary>
    /// With a key, a LocalizedText holding that key is added, and callers then pass an empty text.
    /// Without a key, the given text stays as it is.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "", string localizedKey = null)
    {
        Text label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        if (localizedKey != null)
            label.gameObject.AddComponent<LocalizedText>().localizedKey = localizedKey;
        return label;
    }

    /// <summary>
    /// Puts component T, such as BestScore or PointsText, on the same object as a new empty Text.
    /// </summary>
    static Text Label<T>(string name, Transform parent) where T : Component
    {
        Text label = Label(name, parent);
        label.gameObject.AddComponent<T>();
        return label;
    }

    /// <summary>
    /// The Image's screenRect is the button's area on screen. Listeners run in the order given, so
    /// in the calls below PlayButtonTouch runs before the action paired with it.
    /// </summary>
    static Button Btn(string name, Transform parent, Rect rect, params UnityAction[] onClick)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>().screenRect = rect;
        Button button = go.AddComponent<Button>();
        foreach (UnityAction action in onClick)
            button.onClick.AddListener(action);
        return button;
    }

    /// <summary>
    /// Bottom-row squares of 120 px, 140 apart from x 60. Slot 0 is at x 60, slot 3 at 480 and slot
    /// 5 at 760. Slots 0 to 2 hold the shared menu buttons, 3 holds Facebook or Share, and 4 and 5
    /// hold Sound and Music.
    /// </summary>
    static Rect Bottom(int slot)
    {
        return new Rect(60 + slot * 140, 40, 120, 120);
    }

    /// <summary>
    /// The Grayscale effect gets its shader here. The camera script of each scene receives the same
    /// component as grayscaleController.
    /// </summary>
    static Grayscale Effect(GameObject camera)
    {
        Grayscale grayscale = camera.AddComponent<Grayscale>();
        grayscale.shader = Shader.Find("Hidden/Grayscale");
        return grayscale;
    }

    /// <summary>
    /// 0 Intro: the kept managers and the intro that opens the main scene.
    /// </summary>
    static void IntroScene()
    {
        // The managers sit under this root along with SoomlaStart, so moving, keeping or
        // destroying the root acts on all of them together.
        GameObject managers = Obj("SoomlaStart");
        managers.AddComponent<SoomlaStart>();

        GameObject audio = Obj("AudioManager", managers.transform);
        audio.AddComponent<AudioSource>();
        AudioManager audioManager = audio.AddComponent<AudioManager>();
        audioManager.mainThemeMusic = new AudioClip { name = "main theme" };
        audioManager.musicVolume = 1;
        audioManager.musicFadeInTime = 2;
        audioManager.musicFadeOutTime = 1;
        audioManager.backgroundVolume = .3f;
        // Ambience plays on its own AudioSource, a child of AudioManager, separate from the source
        // added to AudioManager itself.
        audioManager.ambienceAudioSource = Obj("Ambience", audio.transform).AddComponent<AudioSource>();

        SfxManager sfx = Obj("SfxManager", managers.transform).AddComponent<SfxManager>();
        sfx.ballMoveClip = new AudioClip { name = "ball move" };
        sfx.fallClip = new AudioClip { name = "fall" };
        sfx.diamondClip = new AudioClip { name = "diamond" };
        sfx.unlockBallClip = new AudioClip { name = "unlock ball" };
        sfx.ballSwitchClip = new AudioClip { name = "ball switch" };
        sfx.guiTouchClip = new AudioClip { name = "gui touch" };
        sfx.guiErrorClip = new AudioClip { name = "gui error" };
        sfx.guiShowButtonClip = new AudioClip { name = "gui show button" };

        Obj("AudioSourcePool", managers.transform).AddComponent<AudioSourcePoolManager>();
        Obj("Purchaser", managers.transform).AddComponent<Purchaser>();
        Obj("AdsManager", managers.transform).AddComponent<AdsManager>();

        Obj("IntroController").AddComponent<IntroController>();
    }

    /// <summary>
    /// 1 Main: the path, the ball, the camera and the menus.
    /// </summary>
    static void MainScene()
    {
        Obj("GameController").AddComponent<GameController>();

        Material tileMaterial = Paint("Tile");
        // The tile is a template: TileManager receives it as tilePrefab below. It sits on
        // GroundLayer, the layer the ball's groundLayer mask selects, and its BoxCollider is what
        // that layer is found on. The pillar, splash and diamond all travel with it as children.
        GameObject tile = Obj("Tile");
        tile.layer = GroundLayer;
        tile.AddComponent<BoxCollider>();
        TileController tileController = tile.AddComponent<TileController>();
        tileController.child = Model("Pillar", tile.transform, new Vector3(0, -2, 0), tileMaterial);
        // The pillar is stretched five times in height and centred 2 units below the tile's
        // origin.
        tileController.child.transform.localScale = new Vector3(1, 5, 1);
        tileController.splashParticles = Obj("Splash", tile.transform).AddComponent<ParticleSystem>();
        GameObject diamond = Obj("Diamond", tile.transform);
        diamond.transform.localPosition = new Vector3(0, 1, 0);
        // The pickup is a trigger, so the ball passes through it instead of bouncing off. It
        // measures .5 by 1 by .5 and sits 1 unit above the tile.
        BoxCollider pickup = diamond.AddComponent<BoxCollider>();
        pickup.isTrigger = true;
        pickup.size = new Vector3(.5f, 1, .5f);
        DiamondController diamondController = diamond.AddComponent<DiamondController>();
        diamondController.diamond = Model("Gem", diamond.transform, Vector3.zero, Paint("Diamond"));
        diamondController.shadow = Model("Shadow", diamond.transform, new Vector3(0, -.49f, 0), Paint("Shadow"));
        Engine.Prefab(tile);

        // LowTile and LowTile2 share the tile material but have no collider and no script.
        GameObject lowTile = Model("LowTile", null, Vector3.zero, tileMaterial);
        Engine.Prefab(lowTile);
        GameObject lowTile2 = Model("LowTile2", null, Vector3.zero, tileMaterial);
        Engine.Prefab(lowTile2);

        TileManager tileManager = Obj("TileManager").AddComponent<TileManager>();
        // Grey and orange. The ball shop uses the same two colours for locked and owned balls.
        tileManager.GrayedTileColor = new Color(.5f, .5f, .5f);
        tileManager.StandardTileColor = new Color(.95f, .65f, .35f);
        tileManager.tilePrefab = tile;
        tileManager.lowTilePrefab = lowTile;
        tileManager.lowTile2Prefab = lowTile2;
        tileManager.lowTilesCount = 30;
        tileManager.lowTiles2Count = 20;

        GameObject ball = Obj("Ball");
        ball.transform.position = new Vector3(0, .75f, 0);
        ball.AddComponent<SphereCollider>().radius = .25f;
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<MeshRenderer>().sharedMaterial = Paint("Ball");
        SphereController sphere = ball.AddComponent<SphereController>();
        sphere.speed = 2;
        sphere.shadow = Obj("BallShadow");
        sphere.splashParticles = new[] { Obj("BallSplash1").AddComponent<ParticleSystem>(), Obj("BallSplash2").AddComponent<ParticleSystem>() };
        // A bit mask, not a layer index: 1 << 8 is 256, which selects GroundLayer alone.
        sphere.groundLayer = 1 << GroundLayer;

        GameObject camera = Obj("Main Camera");
        // The MainCamera tag is what Camera.main looks up, and both Main and Balls set it on their
        // camera.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(3, 10, -6);
        camera.AddComponent<Camera>();
        CameraFollow follow = camera.AddComponent<CameraFollow>();
        follow.target = ball.transform;
        follow.smoothTime = .3f;
        follow.followSpeed = 1;
        // One Grayscale component is both the camera's image effect and CameraFollow's
        // grayscaleController.
        follow.grayscaleController = Effect(camera);

        Obj("EventSystem").AddComponent<EventSystem>();

        GameObject canvas = Obj("Canvas");
        GuiController gui = canvas.AddComponent<GuiController>();
        Transform c = canvas.transform;

        // StartGUI is the only panel active at load, so the menu shows first. PlayGUI,
        // TutorialGUI, GameOverGUI and ScreenShotGUI are all created inactive.
        gui.StartGUI = Obj("StartGUI", c);
        Transform start = gui.StartGUI.transform;
        Text title = Label("Title", start, "", "Title");
        gui.startTextFadeIn = new[] { title, Label<BestScore>("BestScore", start), Label<DiamondsCount>("DiamondsCount", start) };
        // The lambda reads GameController.Instance when clicked, not while the scene is built, so
        // the instance only has to exist by the first click.
        GameObject play = Btn("Play", start, new Rect(340, 860, 400, 200), () => GameController.Instance.PlayOrTutorial()).gameObject;
        play.AddComponent<StartButton>();
        gui.StartBottomButtons = Obj("StartBottomButtons", start);
        Transform sb = gui.StartBottomButtons.transform;
        MenuButtons(gui, sb);
        // Slot 3 holds Facebook on the menu and Share on the game-over panel.
        Btn("Facebook", sb, Bottom(3), gui.PlayButtonTouch, gui.Facebook);
        Sprite soundOn = Art("sound on"), soundOff = Art("sound off");
        // Sound takes slot 4 and Music slot 5, and both use the same pair of on and off sprites.
        // Each button's listener is added only after its SoundButton exists, because the listener
        // is a method of that component.
        foreach (bool isMusic in new[] { false, true })
        {
            Button toggle = Btn(isMusic ? "Music" : "Sound", sb, Bottom(isMusic ? 5 : 4));
            SoundButton soundButton = toggle.gameObject.AddComponent<SoundButton>();
            soundButton.isMusic = isMusic;
            soundButton.image = toggle.GetComponent<Image>();
            soundButton.soundON = soundOn;
            soundButton.soundOFF = soundOff;
            // The cast is needed because two method groups alone give the conditional expression
            // no type.
            toggle.onClick.AddListener(isMusic ? (UnityAction)soundButton.SwitchMusic : soundButton.SwitchSound);
        }
        // Two small buttons near the top corners of the menu. y grows upward here, as Bottom's y
        // of 40 shows.
        Btn("LocalizationCode", start, new Rect(0, 1800, 120, 120), gui.LocalizationCode);
        Btn("AdTest", start, new Rect(960, 1800, 120, 120), gui.AdTest);

        gui.PlayGUI = Obj("PlayGUI", c, false);
        Label<PointsText>("Points", gui.PlayGUI.transform);

        gui.TutorialGUI = Obj("TutorialGUI", c, false);
        Label("TapToTurn", gui.TutorialGUI.transform, "", "TapToTurn");
        TutorialController tutorial = Obj("Tutorial", gui.TutorialGUI.transform).AddComponent<TutorialController>();
        tutorial.fingerUp = Art("finger up");
        tutorial.fingerTap = Art("finger tap");
        // The finger starts on the finger-up sprite. TutorialController holds both that sprite and
        // the finger-tap one.
        tutorial.finger = Obj("Finger", tutorial.transform).AddComponent<Image>();
        tutorial.finger.sprite = tutorial.fingerUp;

        gui.GameOverGUI = Obj("GameOverGUI", c, false);
        Transform over = gui.GameOverGUI.transform;
        Text gameOver = Label("GameOver", over, "", "GameOver");
        gui.gameoverTextFadeIn = new[] { gameOver, Label<PointsText>("Score", over), Label<BestScore>("BestScore", over), Label<DiamondsCount>("DiamondsCount", over) };
        // Each promo button comes back from Promo already inactive and is stored on GuiController.
        gui.EarnDiamondsButton = Promo("EarnDiamonds", over, "EarnDiamonds", gui.ShowRewordedAd);
        gui.EarnDiamondsButton.AddComponent<EarnDiamonds>();
        gui.PromoShareButton = Promo("PromoShare", over, "PromoShare", gui.PromoShare);
        gui.UnlockCharacterButton = Promo("UnlockCharacter", over, "Unlock", gui.RandomUnlock);
        // FreeGift gets no listener from Promo. CollectGift is added just below, once the
        // FreeGiftButton component exists, and its Timer label becomes that component's text.
        gui.FreeGiftButton = Promo("FreeGift", over, null, null);
        FreeGiftButton gift = gui.FreeGiftButton.AddComponent<FreeGiftButton>();
        gift.text = Label("Timer", gui.FreeGiftButton.transform);
        gui.FreeGiftButton.GetComponent<Button>().onClick.AddListener(gift.CollectGift);
        gui.GameOverBottomButtons = Obj("GameOverBottomButtons", over);
        Transform gb = gui.GameOverBottomButtons.transform;
        MenuButtons(gui, gb);
        Btn("Share", gb, Bottom(3), gui.PlayButtonTouch, gui.Share);

        gui.ScreenShotGUI = Obj("ScreenShotGUI", c, false);
        Label("Title", gui.ScreenShotGUI.transform, "", "Title");

        // The message label hangs directly under the canvas, not under a panel, so it stays active
        // whichever panels are shown.
        gui.messageText = Label("Message", c);

        PointsTextController points = Obj("PointsTexts", c).AddComponent<PointsTextController>();
        // Three identical objects, each holding a +5 text.
        points.textObjects = new GameObject[3];
        for (int i = 0; i < points.textObjects.Length; i++)
        {
            points.textObjects[i] = Obj("PlusFive", points.transform);
            Label("Text", points.textObjects[i].transform, "+5");
        }
    }

    /// <summary>
    /// The bottom buttons that the menu and the game-over panel share.
    /// </summary>
    static void MenuButtons(GuiController gui, Transform parent)
    {
        Btn("Balls", parent, Bottom(0), gui.PlayButtonTouch, gui.LaunchBallSelect);
        Btn("Leaderboards", parent, Bottom(1), gui.PlayButtonTouch, gui.ShowLeaderboards);
        Btn("Rate", parent, Bottom(2), gui.PlayButtonTouch, gui.Rate);
    }

    static GameObject Promo(string name, Transform parent, string localizedKey, UnityAction onClick)
    {
        // With no action, Btn is called without one; passing the null through params would put a
        // null listener into onClick. A label is added only when a key is given.
        Button button = onClick == null ? Btn(name, parent, PromoRect) : Btn(name, parent, PromoRect, onClick);
        if (localizedKey != null)
            Label("Label", button.transform, "", localizedKey);
        PromoButton promo = button.gameObject.AddComponent<PromoButton>();
        promo.moveIn = true;
        promo.idleBounce = true;
        promo.OutColor = new Color(1, .8f, .2f);
        promo.InColor = Color.white;
        // All four promo buttons start hidden.
        button.gameObject.SetActive(false);
        return button.gameObject;
    }

    /// <summary>
    /// 2 Balls: a row of the 50 balls, the camera with its selector, and the shop's buttons.
    /// </summary>
    static void BallsScene()
    {
        // The shop's camera sits 5 up and 10 back, with no rotation set.
        GameObject camera = Obj("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 5, -10);
        camera.AddComponent<Camera>();
        TouchCamera touch = camera.AddComponent<TouchCamera>();
        touch.grayscaleController = Effect(camera);
        // As a child at local (0, -5, 10), the selector lands at world (0, 0, 0) while the camera
        // stays unrotated at (0, 5, -10). That is where the first ball's row stands.
        GameObject selector = Obj("ShopSelector", camera.transform);
        selector.transform.localPosition = new Vector3(0, -5, 10);
        // A trigger collider, so it overlaps the rows' colliders without any physical contact.
        selector.AddComponent<BoxCollider>().isTrigger = true;
        selector.AddComponent<ShopSelector>();

        GameObject canvas = Obj("Canvas");
        GUIBallsSelect shop = canvas.AddComponent<GUIBallsSelect>();
        Transform c = canvas.transform;
        shop.playImage = Art("play");
        shop.lockImage = Art("lock");
        shop.fbImage = Art("facebook");
        shop.buttonCircle = Btn("Circle", c, new Rect(440, 300, 200, 200), shop.PlayButtonTouch, shop.ButtonBallClick);
        shop.costTextCircle = Label("Cost", shop.buttonCircle.transform);
        shop.follow = Label("Follow", shop.buttonCircle.transform, "", "Follow");
        Btn("Back", c, new Rect(0, 1800, 120, 120), shop.PlayButtonTouch, shop.BackToMainScene);
        // The NoAdsButtons script sits on the NoAds button itself.
        Btn("NoAds", c, Bottom(0), shop.PlayButtonTouch, shop.BuyNoAds).gameObject.AddComponent<NoAdsButtons>();
        Btn("Restore", c, Bottom(1), shop.PlayButtonTouch, shop.RestorePurchases);
        Text balls = Label("BallsCount", c);
        // BallsCount is pointed at the Text on its own object.
        balls.gameObject.AddComponent<BallsCount>().text = balls;
        Label<DiamondsCount>("DiamondsCount", c);

        // One row per entry in Economy.ITEM_IDs, 2 units apart along x: the row at index 3 stands
        // at x 6, and each row's name ends with its ID.
        for (int i = 0; i < Economy.ITEM_IDs.Count; i++)
        {
            GameObject row = Obj("TileShop " + Economy.ITEM_IDs[i]);
            row.transform.position = new Vector3(i * 2, 0, 0);
            row.AddComponent<BoxCollider>();
            TileShop tileShop = row.AddComponent<TileShop>();
            tileShop.ballID = Economy.ITEM_IDs[i];
            tileShop.ownedColor = new Color(.95f, .65f, .35f);
            tileShop.notOwnedColor = new Color(.5f, .5f, .5f);
            // The sphere's material is loaded from Resources under Balls/ plus the ID.
            // Resources.Load returns null when no such asset exists.
            tileShop.sphere = Model("Sphere", row.transform, new Vector3(0, -1, 0), Resources.Load<Material>("Balls/" + Economy.ITEM_IDs[i]));
            // Each row's tile gets a new Tile material of its own rather than a shared one.
            tileShop.tile = Model("Tile", row.transform, new Vector3(0, -2, 0), Paint("Tile"));
        }
    }
}
