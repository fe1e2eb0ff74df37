// The host's part of the game scene: the GameObjects that the Unity scene file would hold, with
// every script of the game on them and their public fields wired. Art and sounds are blank
// placeholders; prefabs are templates kept out of play.
using System;
using BE;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

/// <summary>
/// Scene setup is split by area: global managers in Build, then the space scene, the slot UI and
/// the popups. Each area is made from the small helpers at the end of the class.
/// </summary>
public static class Scene
{
    /// <summary>Loads the slot scene (with the statistics run when simulate is set).</summary>
    public static void Load(bool simulate)
    {
        // Every object of the scene is created between Player.BeginScene and Player.EndScene.
        Player.BeginScene();
        Build(simulate);
        Player.EndScene();
    }

    static void Build(bool simulate)
    {
        CameraBehaviour shake = Obj("Main Camera", null, typeof(Camera), typeof(CameraBehaviour)).GetComponent<CameraBehaviour>();
        shake.shake = 0.5f;
        shake.shakeAmount = 5f;
        Advertising advertising = Obj("Advertising", null, typeof(Advertising)).GetComponent<Advertising>();
        Obj("ReferralLink", null, typeof(GenerateReferralLink));
        BEUtil util = Obj("BEUtil", null, typeof(AudioSource), typeof(BEUtil)).GetComponent<BEUtil>();
        // BEUtil.SoundPlay indexes sounds directly, so indices 0 to 6 each find a clip.
        util.sounds = new AudioClip[7];
        for (int i = 0; i < util.sounds.Length; i++) util.sounds[i] = new AudioClip();
        Obj("ConnectionManager", null, typeof(ConnectionManager));
        Obj("AnimationManager", null, typeof(AnimationManager));
        // SlotGame looks Estadisticas up with FindObjectOfType and skips all statistics when it is
        // absent, so a normal run records none.
        if (simulate) Obj("Estadisticas", null, typeof(Estadisticas));

        // BuildSlot receives the Advertising made above, because the offerwall button keeps a
        // reference to it.
        BuildSpace();
        BuildSlot(advertising);
        BuildPopups();
    }

    static void BuildSpace()
    {
        // The generator's point children are placed first. The AsteroidGenerator component is
        // added only after its prefabs exist.
        GameObject generatorObject = Obj("AsteroidGenerator", null);
        // Asteroids enter at x 1200 and leave at x -200.
        Place("IniPoint", generatorObject, 1200, 500);
        Place("EndPoint", generatorObject, -200, 801);
        Place("PrizeAsteroidPoint", generatorObject, 600, 650);
        Place("TentaclePoint", generatorObject, 700, 650);

        // The asteroid template moves at -120 units per second along world x and turns 30 degrees
        // per second. The 1400 units from IniPoint to EndPoint take about 11.7 seconds.
        GameObject asteroid = Prefab("Asteroid", typeof(SpriteRenderer), typeof(CommonAsteroid), typeof(AutoMoveAndRotate));
        asteroid.GetComponent<CommonAsteroid>().images = new[] { new Sprite(), new Sprite(), new Sprite() };
        AutoMoveAndRotate move = asteroid.GetComponent<AutoMoveAndRotate>();
        move.moveUnitsPerSecond.value = new Vector3(-120, 0, 0);
        move.moveUnitsPerSecond.space = Space.World;
        move.rotateDegreesPerSecond.value = new Vector3(0, 0, 30);

        // EvadeClip plays the part of the Animator's evade clip for the prize asteroid, and it is
        // the only component here that calls DestroyAsteroid.
        GameObject prize = Prefab("PrizeAsteroid", typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(PrizeAsteroid), typeof(EvadeClip));
        foreach (string name in new[] { "ExplosionSmall", "ExplosionBig", "ExplosionCoins" }) Obj(name, prize, typeof(ParticleSystem));
        foreach (string name in new[] { "TentacleLeft", "TentacleRight", "TentacleCenter" }) Obj(name, prize, typeof(SpriteRenderer));
        // Broken is made as a child and also wired into the asteroid's broken field. The
        // explosions and tentacles are only children.
        prize.GetComponent<PrizeAsteroid>().broken = Obj("Broken", prize, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();

        GameObject meteorite = Prefab("Meteorite", typeof(SpriteRenderer), typeof(Animator), typeof(Meteorite));

        AsteroidGenerator generator = generatorObject.AddComponent<AsteroidGenerator>();
        generator.randomAsteroidPrefab = asteroid.transform;
        generator.prizeAsteroidPrefab = prize.transform;
        generator.meteoritePrefab = meteorite.transform;
        // Both HP bars are top-level objects with a Slider, so Screen prints them as bars.
        generator.asteroidHPBar = Obj("AsteroidHPBar", null, typeof(Slider), typeof(HPBar)).GetComponent<HPBar>();
        generator.meteoriteHPBar = Obj("MeteoriteHPBar", null, typeof(Slider), typeof(HPBar)).GetComponent<HPBar>();

        GameObject shipObject = Obj("Ship", null, typeof(Animator), typeof(LineRenderer));
        // The ship sits at (150, 650), and its MissilePoint child sits 30 units to the right and
        // 10 up.
        shipObject.transform.position = new Vector3(150, 650, 0);
        Place("MissilePoint", shipObject, 180, 660);
        Obj("Bullets1", shipObject, typeof(ParticleSystem));
        Obj("Bullets2", shipObject, typeof(ParticleSystem));
        GameObject missile = Prefab("Missile", typeof(SpriteRenderer), typeof(AudioSource), typeof(Missile));
        // The missile curve rises from 0 to 1 at the halfway point and falls back to 0, an arc
        // over the flight.
        missile.GetComponent<Missile>().curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        missile.GetComponent<Missile>().explosionPrefab = Prefab("MissileExplosion", typeof(ParticleSystem)).transform;
        Ship ship = shipObject.AddComponent<Ship>();
        ship.missile = missile.transform;

        Obj("Planet", null, typeof(SpriteRenderer), typeof(RotateAround)).GetComponent<RotateAround>().rotationEscalar = 50;
        Obj("Star", null, typeof(SpriteRenderer), typeof(ScaleCurve)).GetComponent<ScaleCurve>().curve = Pulse(1f, 1.2f);
        Obj("RadioSparks", null, typeof(ParticleSystem), typeof(RadioSparks));
    }

    static void BuildSlot(Advertising advertising)
    {
        SlotGame slot = Obj("SlotGame", null, typeof(SlotGame)).GetComponent<SlotGame>();
        // The seven names are indexed by symbol. Indices 0 to 4 are regular prizes, 5 is OCTOPUS
        // and 6 is MISSILE, matching the winSymbol tests in SceneSlotGame.
        slot.symbolNames = new[] { "S1", "S2", "S3", "S4", "S5", "OCTOPUS", "MISSILE" };
        slot.reels = new Text[7];
        // The reels are named Reel1 to Reel7 and start as "-". SlotGame.ApplyResult writes a
        // symbol name into each one.
        for (int i = 0; i < 7; i++) slot.reels[i] = Label("Reel" + (i + 1), slot.gameObject, "-");

        GameObject shine = Obj("SlotShine", null, typeof(SlotShineEffect));
        // Both shine lights start disabled. Once enabled, each moves 200 units per second to the
        // right.
        for (int i = 0; i < 2; i++)
        {
            AutoMoveAndRotate light = Obj("Shine" + i, shine, typeof(SpriteRenderer), typeof(AutoMoveAndRotate)).GetComponent<AutoMoveAndRotate>();
            light.moveUnitsPerSecond.value = new Vector3(200, 0, 0);
            light.enabled = false;
        }

        GameObject radio = Obj("Radio", null, typeof(RadioNumbers));
        Label("Text_0", radio, "A");
        Label("Text_1", radio, "0");

        GameObject expBar = Obj("ExpBar", null, typeof(Image), typeof(BarColorEffect));
        // The RectTransform is given at creation so its sizeDelta can be set to 300 by 20.
        GameObject filler = new GameObject("BarFiller", typeof(RectTransform), typeof(LoadingBar));
        filler.transform.SetParent(expBar.transform);
        ((RectTransform)filler.transform).sizeDelta = new Vector2(300, 20);
        BarColorEffect colors = expBar.GetComponent<BarColorEffect>();
        colors.palette = Colors(Color.red, Color.yellow);
        colors.smooth = 0.5f;
        colors.BarGlow = Obj("BarGlow", expBar, typeof(Image)).GetComponent<Image>();
        colors.fireEffect = Obj("Fire", expBar, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        GameObject skullParent = null;
        // Each name becomes a child of the one before it. Mask_Skull therefore ends at
        // "02_Canvas_Skin/02_PanelOverlay/Background/ButtonsBackground/Mask_Skull".
        foreach (string name in "02_Canvas_Skin/02_PanelOverlay/Background/ButtonsBackground".Split('/')) skullParent = Obj(name, skullParent);
        Obj("Mask_Skull", skullParent, typeof(Animator));
        FrenzyMode frenzy = Obj("FrenzyMode", null, typeof(FrenzyMode)).GetComponent<FrenzyMode>();
        // The frenzy label shows FrenzyMode.FRENZY_MULTIPLIER. The frenzy and normal object sets
        // are separate, one object each.
        frenzy.frenzyObjects = new[] { Label("FrenzyText", null, "FRENZY x" + FrenzyMode.FRENZY_MULTIPLIER).gameObject };
        frenzy.normalObjects = new[] { Obj("NormalGlow", null, typeof(Image)) };

        GameObject table = Obj("PrizesTable", null, typeof(Animator), typeof(FixVisualizationPrizesTable));
        // The prizes table Animator starts with isShown set to true.
        table.GetComponent<Animator>().SetBool("isShown", true);
        PrizesTable prizes = table.AddComponent<PrizesTable>();
        prizes.normalPrizesPanel = Obj("NormalPrizes", table, typeof(PrizeTablePanelEffect));
        prizes.eventPrizesPanel = Obj("OctopusPrizes", table, typeof(PrizeTablePanelEffect));
        // Only the normal panel is active at start. It has eight rows, one per PrizeType; the
        // octopus panel has five, one per MeteoriteType.
        prizes.eventPrizesPanel.SetActive(false);
        prizes.normalPrizesTexts = Labels("Prize", prizes.normalPrizesPanel, 8);
        prizes.meteoritePrizesTexts = Labels("Octopus", prizes.eventPrizesPanel, 5);

        Obj("ClaimButton", null, typeof(Button), typeof(ClaimButtonManager));
        Obj("DoubleButton", null, typeof(Button), typeof(DoubleButtonManager));
        Obj("ReferalButton", null, typeof(Button), typeof(ReferalButton));
        GameObject offerwall = Obj("OfferwallButton", null, typeof(Button), typeof(botonScript));
        // The offerwall button's botonScript is set to offerwall mode and uses the scene's single
        // Advertising object.
        offerwall.GetComponent<botonScript>().offerWall = true;
        offerwall.GetComponent<botonScript>().ad = advertising;
        Label("Text", offerwall, "OFFERWALL");
        ButtonOfferwallEffect pulse = offerwall.AddComponent<ButtonOfferwallEffect>();
        pulse.curve = Pulse(1f, 1.15f);
        pulse.gradient = Colors(Color.white, Color.yellow);
        GameObject login = Obj("LoginButton", null, typeof(LoginButtonManager));
        // The login button's inner object is made and then hidden, so LoginButtonManager decides
        // when it appears.
        login.GetComponent<LoginButtonManager>().button = Label("Button", login, "LOGIN").gameObject;
        login.GetComponent<LoginButtonManager>().button.SetActive(false);

        SceneSlotGame scene = Obj("SceneSlotGame", null, typeof(SceneSlotGame)).GetComponent<SceneSlotGame>();
        // WinText starts empty, and MissText is hidden until a double misses.
        scene.winText = Label("WinText", null, "");
        scene.missText = Label("MissText", null, "MISS").gameObject;
        ButtonMissEffect miss = scene.missText.AddComponent<ButtonMissEffect>();
        miss.duration = 1f;
        miss.unitsToLift = 30f;
        scene.missText.SetActive(false);
        scene.freeSpinLights = new FreeSpinLight[3];
        scene.claimSymbols = new ClaimSimbolEffect[3];
        // There are three lights and three claim marks, matching the default of 3 free spins and 3
        // claims. Each light's curve fades from 1 to 0 over half a second.
        for (int i = 0; i < 3; i++)
        {
            GameObject light = Obj("FreeSpin" + (i + 1), null, typeof(Image));
            Obj("FreeGlow", light, typeof(Image));
            scene.freeSpinLights[i] = light.AddComponent<FreeSpinLight>();
            scene.freeSpinLights[i].animationCurve = AnimationCurve.Linear(0, 1, 0.5f, 0);
            scene.claimSymbols[i] = Label("Claim" + (i + 1), null, "CLAIM").gameObject.AddComponent<ClaimSimbolEffect>();
            scene.claimSymbols[i].scale = Pulse(1f, 1.1f);
        }
        // The ten ranking rows stay hidden until UpdateRanking opens the panel.
        scene.rankingPanel = Obj("RankingPanel", null);
        scene.rankingTexts = Labels("Rank", scene.rankingPanel, 10);
        scene.rankingPanel.SetActive(false);
    }

    static void BuildPopups()
    {
        // Screen reads the popup's title, message, button and timer fields. Each panel is built
        // and then deactivated, except the loading screen, which stays up at start.
        PopupsManager popups = Obj("PopupsManager", null, typeof(PopupsManager)).GetComponent<PopupsManager>();
        GameObject root = popups.gameObject;
        popups.popup = Obj("Popup", root);
        popups.titleText = Label("Title", popups.popup, "");
        popups.messageText = Label("Message", popups.popup, "");
        popups.button = Obj("Button", popups.popup, typeof(Button));
        popups.buttonText = Label("Text", popups.button, "");
        popups.timerText = Label("Timer", popups.popup, "");
        popups.popup.SetActive(false);

        popups.loginPanel = Obj("LoginPanel", root);
        Label("Title", popups.loginPanel, "LOGIN: ENTER YOUR EMAIL");
        Obj("EmailInput", popups.loginPanel, typeof(InputField));
        popups.loginPanel.SetActive(false);

        popups.offerwallPanel = Obj("OfferwallPanel", root);
        Label("Title", popups.offerwallPanel, "NO CLAIMS LEFT");
        Label("Message", popups.offerwallPanel, "EARN MORE SATOSHIS IN THE OFFERWALL");
        popups.offerwallPanel.SetActive(false);

        popups.sharePanel = Obj("SharePanel", root);
        Label("Title", popups.sharePanel, "SHARE AND EARN");
        popups.shareLinkText = Label("Link", popups.sharePanel, "");
        Obj("ClipboardButton", popups.sharePanel, typeof(Button), typeof(ClipboardButton));
        Obj("FacebookButton", popups.sharePanel, typeof(Button), typeof(FacebookButton));
        Obj("CloseButton", popups.sharePanel, typeof(Button), typeof(CloseButton));
        popups.sharePanel.SetActive(false);

        popups.loadingScreen = Obj("LoadingScreen", root);
        Label("Text", popups.loadingScreen, "LOADING...");
        GameObject bar = new GameObject("LoadingBar", typeof(RectTransform), typeof(LoadingBar));
        bar.transform.SetParent(popups.loadingScreen.transform);
        ((RectTransform)bar.transform).sizeDelta = new Vector2(400, 20);
        popups.loadingBar = bar.GetComponent<LoadingBar>();
    }

    static GameObject Obj(string name, GameObject parent, params Type[] components)
    {
        // The components are added by the constructor. A null parent leaves the object at the
        // root.
        GameObject go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    static GameObject Prefab(string name, params Type[] components)
    {
        return Player.Prefab(new GameObject(name, components));
    }

    static void Place(string name, GameObject parent, float x, float y)
    {
        Obj(name, parent).transform.position = new Vector3(x, y, 0);
    }

    static Text Label(string name, GameObject parent, string text)
    {
        Text label = Obj(name, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static Text[] Labels(string name, GameObject parent, int count)
    {
        Text[] labels = new Text[count];
        for (int i = 0; i < count; i++) labels[i] = Label(name + (i + 1), parent, "");
        return labels;
    }

    static AnimationCurve Pulse(float low, float high)
    {
        // Pulse goes from low to high at time 0.5 and back to low at time 1, then loops. For
        // example, Pulse(1, 1.2) peaks at 1.2 at mid-cycle.
        AnimationCurve curve = new AnimationCurve(new Keyframe(0, low), new Keyframe(0.5f, high), new Keyframe(1, low));
        curve.postWrapMode = WrapMode.Loop;
        return curve;
    }

    static Gradient Colors(Color from, Color to)
    {
        Gradient gradient = new Gradient();
        // The two colour keys sit at the ends, and alpha is 1 at both ends, so only the colour
        // changes.
        gradient.SetKeys(new[] { new GradientColorKey(from, 0), new GradientColorKey(to, 1) }, new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
        return gradient;
    }
}

/// <summary>
/// The prize asteroid's evade clip as the scene's Animator plays it: the clip ends by calling the
/// asteroid's DestroyAsteroid event.
/// </summary>
public class EvadeClip : MonoBehaviour
{
    Animator animator;

    void Awake() => animator = GetComponent<Animator>();

    void Update()
    {
        // EvadeClip waits for the Evade flag, then disables itself so it fires once. One second
        // later, SendMessage calls DestroyAsteroid on every component of the object.
        if (!animator.GetBool("Evade")) return;
        enabled = false;
        Invoke("End", 1f);
    }

    void End() => SendMessage("DestroyAsteroid");
}
