// The host plays the engine's part: it builds the scene that Unity's editor would hold for the
// game's scripts (objects, components, field links, prefabs), then lets the engine stand-in run it.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scene
{
    public static GameObject prefabs;   // inactive holder of the registered prefabs (outside the game)
    static GameObject root, player, mainCamera;
    static EnemyFactory factory;

    // Objects that start hidden (the scripts show them when needed).
    static readonly HashSet<string> hidden = new HashSet<string> {
        "shopView", "goldShopView", "settingView", "rewardView", "guideView", "editLevelView", "gameOverView",
        "rainEffect", "snowEffect", "flashLightAnimation", "transformBackground", "gainGoldsTips", "levelObject",
        "coinModel", "timeGiftContainer", "newRoleTips", "levelButonModel", "tileModel", "levelEditPanel",
        "stopRecordingButton", "startRecordingSelectedButton", "stopRecordingSelectedButton", "hideShadowLabel",
        "lockSign", "unlockRoleEffect", "rolesPlant", "playVideoPlantcontainer", "freeGiftContainer", "addGoldPanel",
        "reviewTips", "getGoldTips", "payAndroidIcon", "claimGiftPlant", "waitGiftPlant", "gainGiftEffect", "boxBombEffect",
    };
    // Fields meant to stay empty until the code fills them.
    static readonly HashSet<string> empty = new HashSet<string> { "selectTile", "firstEnemyController", "centerChild", "playerRigidbody" };

    // Builds the whole scene under an inactive root "main" carrying Main, wires it, registers the
    // prefabs and activates the root (Awake runs then; Start at the next Engine.Frame()).
    public static Main Build()
    {
        Engine.Reset();
        prefabs = new GameObject("prefabs");
        prefabs.SetActive(false);
        RegisterPrefabs();

        root = new GameObject("main");
        root.SetActive(false);
        var main = root.AddComponent<Main>();

        mainCamera = Child(root, "mainCamera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.transform.position = new Vector3(0, 0, -10);
        main.cameraFollow = mainCamera.AddComponent<CameraFollow>();

        player = Child(root, "player");
        BuildPlayer();
        var fo = Child(root, "enemyFactory");
        factory = fo.AddComponent<EnemyFactory>();
        BuildFactory(fo);
        main.playerCube = player.GetComponent<CubeController>();
        main.enemyFactory = factory;

        var scenes = Child(root, "scenes");
        main.scenes = new List<GameObject>();
        foreach (var n in new[] { "MORNING", "YING", "DUSK", "NIGHT", "RAIN", "SNOW" })
        {
            var s = Child(scenes, n);
            s.SetActive(false);
            main.scenes.Add(s);
        }
        Wire(main);

        // The few links the code needs by hand.
        // Panels hold their labels and buttons, so hiding a panel hides what is on it.
        var rv = main.rewardView;
        Nest(rv.playVideoPlantcontainer, rv.playVideoPlant);
        Nest(rv.playVideoPlant, rv.playVideoPanelButton, rv.reviewTips, rv.getGoldTips, rv.closeButton);
        Nest(rv.getGoldTips, rv.getGoldsText.gameObject);
        Nest(rv.freeGiftContainer, rv.waitGiftPlant, rv.claimGiftPlant, rv.timeCountDown.gameObject, rv.freeGiftText.gameObject,
            rv.freeGiftCountDownText.gameObject, rv.getRolerButton);
        Nest(rv.addGoldPanel, rv.addGoldLabel.gameObject, rv.gainRewardGoldsButton);
        var mu = main.mainUIView;
        Nest(mu.playerScoreObject, mu.playerScore.gameObject);
        Nest(mu.levelObject, mu.levelLabel.gameObject, mu.levelLabelText.gameObject);
        Nest(mu.gainGoldsTips, mu.gainGoldLabel.gameObject);
        var sh = main.shopView;
        Nest(sh.priceContainer, sh.price.gameObject);
        Nest(sh.needScoreContainer, sh.needScore.gameObject, sh.needScoreText.gameObject);
        Nest(main.startView.timeGiftContainer, main.startView.timeGift, main.startView.timeCountDown.gameObject);
        rv.getGoldTips.AddComponent<UITable>();
        rv.reviewTips.AddComponent<UILabel>();
        var sv = main.startView;
        sv.timeGift.AddComponent<TweenScale>().enabled = false;
        sv.settingButton.AddComponent<UISprite>();
        var blink = sv.settingButton.AddComponent<TweenAlpha>();   // blinks while recording
        blink.from = 1f; blink.to = 0.2f; blink.duration = 0.5f; blink.style = UITweener.Style.PingPong;
        blink.enabled = false;
        main.settingView.musicButton.AddComponent<UISprite>().spriteName = "音乐开";
        main.settingView.soundsBUtton.AddComponent<UISprite>().spriteName = "音效开";
        foreach (var b in new[] { "tileBox1", "tileBox2", "tileBox3", "tileBomBox", "tileJumpPont", "tileSnag", "tileSpring", "tileCoin", "deleteTileButton" })
            ((GameObject)typeof(EditLevelView).GetField(b).GetValue(main.editLevelView)).AddComponent<UISprite>();
        var tile = main.editLevelView.tileModel;
        tile.AddComponent<TileVo>();
        tile.AddComponent<BoxCollider>();
        tile.layer = LayerMask.NameToLayer("tiles");
        var ev = main.editLevelView;   // the drag scrolls the grid on plantObject
        Nest(ev.levelListPanel, ev.levelListTable.gameObject, ev.addButton, ev.deleteButton, ev.sortButton);
        Nest(ev.levelEditPanel, ev.returnListButton, ev.deleteTileButton, ev.tileBox1, ev.tileBox2, ev.tileBox3, ev.tileBomBox, ev.tileJumpPont, ev.tileSnag, ev.tileSpring, ev.tileCoin);
        Nest(ev.plantObject, ev.levelTileContainer);
        var lp = main.mainUIView.levelProgress;
        lp.progressSlider.backgroundWidget = Child(lp.progressSlider.gameObject, "background").AddComponent<UISprite>();
        lp.progressSlider.backgroundWidget.width = 400;
        main.shopView.randomUnlockRoleButton.AddComponent<UIButton>();

        // The ground the player lands on, and the colliders that end an enemy's way.
        var ground = Child(root, "ground");
        ground.tag = "ground";
        ground.AddComponent<BoxCollider>();
        var over = Child(root, "enemyOverCollider");
        over.tag = "enemyOverCollider";
        over.AddComponent<BoxCollider>().isTrigger = true;
        over.AddComponent<EnemyCollider>();
        over.transform.position = new Vector3(-10, 0, 0);
        var outside = Child(root, "enemyOutSideCollider");
        outside.tag = "enemyOutSideCollider";
        outside.AddComponent<BoxCollider>().isTrigger = true;
        outside.transform.position = new Vector3(-3, 0, 0);
        Child(root, "audioManager").AddComponent<AudioManager>();
        Child(root, "assetsLoader").AddComponent<AssetsLoader>();

        // Components that no screen uses.
        var orbit = Child(root, "orbitCamera");
        orbit.AddComponent<Camera>();
        orbit.transform.position = new Vector3(0, 0, -10);
        orbit.AddComponent<OrbitCam>().target = player.transform;
        var vp = Child(root, "viewportCamera");
        vp.AddComponent<Camera>();
        var uv = vp.AddComponent<UIViewport>();
        uv.topLeft = Child(vp, "topLeft").transform;
        uv.bottomRight = Child(vp, "bottomRight").transform;
        // Seen by the main camera at (100,500) and (300,200) on a 1000x800 screen, as UIViewport's comment has it.
        var mc = mainCamera.GetComponent<Camera>();
        uv.topLeft.position = mc.ViewportToWorldPoint(new Vector3(0.1f, 0.625f, 10));
        uv.bottomRight.position = mc.ViewportToWorldPoint(new Vector3(0.3f, 0.25f, 10));
        var fps = Child(root, "fps");
        fps.AddComponent<FPSManage>().m_FPS = Child(fps, "m_FPS").AddComponent<UILabel>();
        Child(root, "example").AddComponent<Example>();
        Child(root, "winMod").AddComponent<winMod>();
        Child(root, "miAdsPlugin").AddComponent<MiAdsPlugin>();

        root.SetActive(true);
        return main;
    }

    // The player: Rigidbody, collider, tag "Player", its shadow and effects as children.
    static void BuildPlayer()
    {
        player.tag = "Player";
        player.transform.position = new Vector3(0, 1, 0);
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>();
        Wire(player.AddComponent<CubeController>());
    }

    // Enemies start at a spawn point and move along its local -x toward the player.
    static void BuildFactory(GameObject fo)
    {
        factory.rightStartPoint = Child(fo, "rightStartPoint").transform;
        factory.rightStartPoint.position = new Vector3(20, 0, 0);
        factory.leftStartPoint = Child(fo, "leftStartPoint").transform;
        factory.leftStartPoint.position = new Vector3(-20, 0, 0);
        factory.leftStartPoint.localEulerAngles = new Vector3(0, 180, 0);
    }

    static GameObject Prefab(string path, string tag = null, bool trigger = false, bool body = true)
    {
        var go = Child(prefabs, path.Substring(path.LastIndexOf('/') + 1));
        if (tag != null) go.tag = tag;
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        if (body) go.AddComponent<Rigidbody>().isKinematic = true;
        Engine.Register(path, go);
        return go;
    }

    // The enemy prefabs under the paths EnemyFactory.boxPath names, and the shop's clickable gift.
    static void RegisterPrefabs()
    {
        var paths = new EnemyFactory().boxPath;
        string P(EnemyFactory.ObjectType t) => paths[(int)t];
        var c = Child(prefabs, "container");
        c.AddComponent<Enemy>();
        var sc = Child(c, "enemyScoreCollision");
        sc.AddComponent<BoxCollider>().isTrigger = true;
        sc.AddComponent<EnemyScoreCollider>();
        Engine.Register(P(EnemyFactory.ObjectType.CONTAINER), c);

        foreach (var t in new[] { EnemyFactory.ObjectType.BOX1, EnemyFactory.ObjectType.TWO_BOX1, EnemyFactory.ObjectType.THREE_BOX1,
            EnemyFactory.ObjectType.AIR_BOX, EnemyFactory.ObjectType.BOMB_BOX, EnemyFactory.ObjectType.SNACK_PLANT, EnemyFactory.ObjectType.SNACK,
            EnemyFactory.ObjectType.SNACK_DOWN, EnemyFactory.ObjectType.AIR_SNACK, EnemyFactory.ObjectType.AIR_SNACK_STRUT })
            Prefab(P(t));
        Prefab(P(EnemyFactory.ObjectType.GOLD), "coin", true, false);
        foreach (var t in new[] { EnemyFactory.ObjectType.JUMP_POINT, EnemyFactory.ObjectType.AIR_JUMP_POINT })
        {
            var jp = Prefab(P(t), null, true).AddComponent<JumpPointCollider>();
            jp.jumpPointForce = 700;
            jp.soundName = "darts_jump";
            jp.animator = jp.gameObject.AddComponent<Animator>();
        }
        var spring = Prefab(P(EnemyFactory.ObjectType.Spring), "spring", true).AddComponent<SpringCollider>();
        spring.animation = Child(spring.gameObject, "animation").AddComponent<AnimationEvent>();
        Animate(spring.animation);
        Prefab(P(EnemyFactory.ObjectType.GUIDE_JUMP_POINT), null, true).AddComponent<GuideJumpPointCollider>();
        foreach (var t in new[] { EnemyFactory.ObjectType.CoinGIFT, EnemyFactory.ObjectType.GIFT })
        {
            var g = Prefab(P(t), null, true);
            g.AddComponent<GiftVo>();
            g.AddComponent<GiftCollider>();
        }

        // The shop's random-unlock gift model, clickable (ShopView.Update raycasts the "gift" layer).
        var gift = Child(prefabs, "roleGift");
        gift.AddComponent<BoxCollider>();
        Engine.Register("fbx/roles/roleGift", gift);
    }

    static void Nest(GameObject parent, params GameObject[] children)
    {
        foreach (var c in children) c.transform.SetParent(parent.transform);
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var t = parent.transform.Find(name);
        if (t != null) return t.gameObject;
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    // Fills the public and [SerializeField] fields of a component: a GameObject field gets a child
    // named after the field, a component field a child with that component (game components are
    // wired in turn; an AnimationEvent also gets an Animator with the UI clip).
    public static void Wire(Component c)
    {
        foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (!f.IsPublic && !f.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeField")) continue;
            var t = f.FieldType;
            if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) continue;
            if (f.GetValue(c) as UnityEngine.Object != null) continue;
            if (empty.Contains(f.Name)) continue;
            object special = Special(c, f);
            if (special != null) { f.SetValue(c, special); continue; }
            if (t.IsAbstract && t != typeof(Transform)) continue;
            var go = Child(c.gameObject, f.Name);
            if (hidden.Contains(f.Name)) go.SetActive(false);
            if (t == typeof(GameObject)) { f.SetValue(c, go); continue; }
            if (t == typeof(Transform)) { f.SetValue(c, go.transform); continue; }
            var comp = go.GetComponent(t) ?? go.AddComponent(t);
            f.SetValue(c, comp);
            if (comp is AnimationEvent ae) Animate(ae);
            else if (t.Assembly == typeof(Main).Assembly) Wire(comp);
        }
    }

    // An AnimationEvent with an Animator playing the UI clip.
    public static void Animate(AnimationEvent ae)
    {
        var an = ae.GetComponent<Animator>() ?? ae.gameObject.AddComponent<Animator>();
        an.SetClip(1f, (0.5f, "StopInUIFinish"), (1f, "StopInLastFrame"));
        ae._animator = an;
    }

    static object Special(Component c, FieldInfo f)
    {
        if (f.FieldType == typeof(CubeController)) return player.GetComponent<CubeController>();
        if (f.FieldType == typeof(EnemyFactory)) return factory;
        if (f.Name == "sceneCamera") return mainCamera.GetComponent<Camera>();
        if (c is ShopView sv && f.Name == "childCenter")
        {
            var rc = Child(sv.gameObject, "rolesContainer");
            sv.rolesContainer = rc;
            return rc.GetComponent<ChildCenterInScrollView>() ?? rc.AddComponent<ChildCenterInScrollView>();
        }
        return null;
    }
}
