// The start: builds the Menu and Game scenes, their prefabs and the blank placeholder art in code.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registers the prefabs and the two scenes with the engine stand-in: only the objects, names,
/// components and field values that the scripts look up or need. The Game scene's camera rig looks
/// along -Z, so the enemies' local +Z walks toward it.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each name becomes an animation child of that enemy and, through Prefix, four atlas frames.
    /// For example, "DeathHeadshot" gives "mutant_deathheadshot_0" to "mutant_deathheadshot_3".
    /// </summary>
    static readonly string[] MutantAnims = { "Run", "Attack", "Hit", "Idle", "Death", "DeathHeadshot" };
    static readonly string[] BugAnims = { "Walk", "Aim", "Fire", "MeleeAttack", "Hit", "Death", "DeathHeadshot" };
    static readonly string[] HumanoidAnims = { "Idle", "WalkForward", "WalkBack", "Aim", "Attack", "Hit", "Death", "DeathHeadshot" };
    static readonly string[] EffectPrefixes = { "plasmaball_", "fx_plasmaball_hit_", "fx_plasmaball_shotdown_", "grenade_explosion_", "muzzle_flash_", "sparks_", "fx_smoke_" };
    /// <summary>
    /// One prefab is registered per name, each showing a sprite frame named by the lowercased name.
    /// For example, "HitBlood0" shows "hitblood0".
    /// </summary>
    static readonly string[] HitMarks = { "HitBlood0", "HitBlood1", "HitMetal0", "HitMetal1", "HitMetal2", "HitWall", "HitGround" };

    /// <summary>
    /// Name of the scene built last.
    /// </summary>
    public static string Current { get; private set; }

    /// <summary>
    /// Set by Register and read by the prefab factories and scene builders. Register must run
    /// before any scene is built, since Sprite reads atlas and BuildGame wires these prefabs.
    /// </summary>
    static UIAtlas atlas;
    static GameObject mutant, bug, enemyBullet, splatter, grenade, gunShot, bullet, sparks;
    static List<GameObject> hits;

    public static void Register()
    {
        // The atlas is registered first, and its UIAtlas is kept because Sprite assigns it to
        // every sprite.
        atlas = Engine.RegisterPrefab("Atlas", Atlas).GetComponent<UIAtlas>();
        Engine.RegisterPrefab("Localize", Localize);
        // An enemy bullet: the EnemyBullet script, a 0.5-unit box collider and a looping
        // "plasmaball_" animation child.
        enemyBullet = Engine.RegisterPrefab("EnemyBullet", () =>
        {
            GameObject b = new GameObject("EnemyBullet");
            b.AddComponent<EnemyBullet>();
            Box(b, Vector3.one * 0.5f);
            Anim("Plasma", b.transform, "plasmaball_");
            return b;
        });
        // The mutant prefab's root is the enemy itself, while the bug prefab wraps its BugEnemy
        // under a separate "Bug" root.
        mutant = Engine.RegisterPrefab("Mutant", () => Enemy<MutantEnemy>("Mutant", null, "mutant", MutantAnims, 2f).gameObject);
        bug = Engine.RegisterPrefab("Bug", () =>
        {
            GameObject root = new GameObject("Bug");
            // The bug's bulletPrefab refers to the enemyBullet object registered above, so that
            // registration has to come first.
            Enemy<BugEnemy>("BugEnemy", root.transform, "bug", BugAnims, 1.2f).bulletPrefab = enemyBullet;
            return root;
        });
        hits = new List<GameObject>();
        foreach (string mark in HitMarks)
            hits.Add(Engine.RegisterPrefab(mark, () => Sprite(mark, null, mark.ToLowerInvariant()).gameObject));
        splatter = Engine.RegisterPrefab("Splatter", () => Sprite("Splatter", null, "splatter").gameObject);
        grenade = Engine.RegisterPrefab("Grenade", () =>
        {
            // The grenade prefab: a Grenade with its start and end vectors set, plus a child
            // sprite.
            Grenade g = Add<Grenade>("Grenade", null);
            g.vStart = new Vector3(0.3f, 0.6f, -0.8f);
            g.vEnd = new Vector3(0.3f, 0f, -10f);
            Sprite("GrenadeSprite", g.transform);
            return g.gameObject;
        });
        gunShot = Engine.RegisterPrefab("MuzzleFlash", () =>
        {
            UISpriteAnimation a = Anim("MuzzleFlash", null, "muzzle_flash_");
            a.gameObject.AddComponent<GunShot>();
            return a.gameObject;
        });
        // Sparks play once without looping. The bullet prefab below refers to them, so sparks are
        // registered first.
        sparks = Engine.RegisterPrefab("Sparks", () => Anim("Sparks", null, "sparks_", false).gameObject);
        bullet = Engine.RegisterPrefab("Bullet", () =>
        {
            UISprite s = Sprite("Bullet", null);
            s.gameObject.AddComponent<Bullet>().sparksPrefab = sparks;
            return s.gameObject;
        });
        // Scenes are registered as builder methods; Engine.LoadLevel picks one by name.
        Engine.RegisterScene("Menu", BuildMenu);
        Engine.RegisterScene("Game", BuildGame);
    }

    /// <summary>
    /// One atlas of blank frames: four for each animation prefix, and "blank" for still sprites.
    /// </summary>
    static GameObject Atlas()
    {
        // The sprite list is "blank" followed by four frames for each prefix. With 7 effect
        // prefixes and 6 + 7 + 8 animation prefixes, that is 28 × 4 + 1 = 113 entries.
        UIAtlas a = Add<UIAtlas>("Atlas", null);
        List<string> prefixes = new List<string>(EffectPrefixes);
        foreach (string s in MutantAnims) prefixes.Add(Prefix("mutant", s));
        foreach (string s in BugAnims) prefixes.Add(Prefix("bug", s));
        foreach (string s in HumanoidAnims) prefixes.Add(Prefix("humanoid", s));
        a.spriteList.Add("blank");
        foreach (string p in prefixes)
            for (int i = 0; i < 4; i++)
                a.spriteList.Add(p + i);
        return a.gameObject;
    }

    static GameObject Localize()
    {
        LocalizeManager m = Add<LocalizeManager>("Localize", null);
        // English is the start language. The texts come from the "English" and "Russian"
        // resources, and the "as" cast gives null for a resource that is not a TextAsset.
        m.start_lang = Language.ENGLISH;
        m.lang_data = new List<LangData> { Lang(Language.ENGLISH, "English"), Lang(Language.RUSSIAN, "Russian") };
        m.font_data = new List<FontData> { new FontData { fontsAtlases = new List<Fonts> { Font(Language.ENGLISH), Font(Language.RUSSIAN) } } };
        return m.gameObject;
    }

    static LangData Lang(Language lang, string asset)
    {
        return new LangData { lang_key = lang, text_asset = Resources.Load(asset) as TextAsset };
    }

    static Fonts Font(Language lang)
    {
        string name = "Font" + lang;
        // The font prefab name uses the enum's name; for example, Language.ENGLISH gives
        // "FontENGLISH".
        return new Fonts { lang = lang, font = Engine.RegisterPrefab(name, () => new GameObject(name, typeof(UIFont))).GetComponent<UIFont>() };
    }

    static void BuildMenu()
    {
        Current = "Menu";
        new GameObject("ConfigController", typeof(ConfigController));
        // The helper object, with its FPSCounter, is created only when none exists yet, so
        // reloading Menu does not add a second one.
        if (!Object.FindObjectOfType(typeof(FlurryHelper)))
            new GameObject("FlurryHelper", typeof(FlurryHelper), typeof(FPSCounter));
        Transform c = Add<UIMainControl>("MainControl", UI()).transform;
        Sprite("BigLogo", c);
        Sprite("SmallLogo", c);
        // The flare effect goes under the main menu's PlayButton.
        Flare(Menu<UIMainMenu>("MainMenu", c, "PlayButton=#play", "SettingsButton=#settings", "LoginButton=#login",
            "InfoButton=#info", "QuitButton=#quit").transform.FindChild("PlayButton"));
        Transform episodes = Menu<UIEpisodeMenu>("EpisodeMenu", c, "LabelTitle=#episodes_title", "BackButton=#back").transform;
        // Episodes 1 to 3 get level numbers; only episode 1 starts unlocked, and only locked ones
        // get a LabelLocked child.
        for (int i = 1; i <= 3; i++)
        {
            EventButton b = Button("Episode" + i, episodes, "#episode_" + i);
            UIEpisodeButton e = b.gameObject.AddComponent<UIEpisodeButton>();
            e.level = i;
            e.Locked = i > 1;
            Label("LabelKills", b.transform, string.Empty);
            Label("LabelStage", b.transform, string.Empty);
            if (e.Locked)
                Label("LabelLocked", b.transform, "#locked");
        }
        Menu<UIBuyEpisodeMenu>("BuyEpisodeMenu", c, "LabelTitle=#buy_episode_title", "LabelDesc=#buy_episode_desc",
            "BuyInappButton=#buy", "AskButton=#ask", "BackButton=#back");
        Menu<UISorryMenu>("SorryMenu", c, "LabelTitle=#sorry_title", "LabelDesc=#sorry_desc", "CloseButton=#close");
        Transform mail = Menu<UISorryEmailMenu>("SorryEmailMenu", c, "LabelTitle=#sorry_title", "LabelDesc=#sorry_desc",
            "CloseButton=#close").transform;
        // The email field sits in the sorry-email menu with a 400 × 50 box collider.
        Box(Add<UIInput>("EmailInput", mail).gameObject, new Vector3(400, 50, 1));
        LoadingBar bar = Add<LoadingBar>("LoadingBar", Menu<UILoadingMenu>("LoadingMenu", c, "LabelTitle=#loading").transform);
        // The loading bar is given a Lines parent holding ten line sprites.
        bar.LinesParent = Obj("Lines", bar.transform, Vector3.zero).transform;
        for (int i = 0; i < 10; i++)
            Sprite("Line" + i, bar.LinesParent);
        Settings(c);
        Menu<UIQuitMenu>("QuitMenu", c, "LabelTitle=#quit_title", "NoButton=#no", "CloseButton=#close", "YesButton=#yes");
        Add<UIScrollBar>("ScrollBar", Menu<UIStoryMenu>("StoryMenu", c, "LabelTitle=#story_title", "LabelDesc=",
            "ScrollUpBtn=#up", "ScrollDownBtn=#down", "CloseButton=#close").transform);
        Menu<UIInfoMenu>("InfoMenu", c, "LabelTitle=#info_title", "LabelDesc=#info_desc", "CloseButton=#close", "CommentButton=#comment");
    }

    static void BuildGame()
    {
        Current = "Game";
        new GameObject("ConfigController", typeof(ConfigController));
        new GameObject("GameController", typeof(GameController));
        Transform rig = Obj("CameraRig", null, Vector3.zero).transform;
        // A 180° yaw turns both cameras to look along -Z. The spawn points at z = -20 therefore
        // lie in front of them.
        rig.localEulerAngles = new Vector3(0f, 180f, 0f);
        Camera main = Cam("MainCamera", rig);
        main.gameObject.AddComponent<MainCameraPositioner>();
        Camera gun = Cam("WeaponCamera", rig);
        // The weapon hangs under the weapon camera, offset right, down and forward, with its
        // muzzle 0.4 further forward.
        Weapon weapon = Add<Weapon>("Weapon", gun.transform, new Vector3(0.3f, -0.3f, 0.6f));
        weapon.muzzle = Obj("Muzzle", weapon.transform, new Vector3(0f, 0.05f, 0.4f)).transform;
        weapon.gunShotPrefab = gunShot;
        weapon.bulletPrefab = bullet;
        weapon.moveDownDistance = 0.5f;

        List<Transform> mutantPoints = new List<Transform>(), bugPoints = new List<Transform>();
        for (int i = 0; i < 2; i++)
        {
            // side is -1 for the first pass and +1 for the second. This mirrors the mutant spawns
            // to x = ±2 and the bug spawns to x = ±3, both at z = -20.
            float side = i == 0 ? -1f : 1f;
            MutantSpawnPoint m = Add<MutantSpawnPoint>("MutantSpawn" + (i + 1), null, new Vector3(2f * side, 0f, -20f));
            m.randomVal = 0.5f;
            // Three trajectory points; the last one has fixedPoint set and its X is always 0.
            m.trajectory = new List<EnemyTrajectory>
            {
                new EnemyTrajectory { X = 0f, Z = 4f, R = 15f },
                new EnemyTrajectory { X = side, Z = 8f, R = -15f },
                new EnemyTrajectory { X = 0f, Z = 13f, R = 0f, fixedPoint = true }
            };
            mutantPoints.Add(m.transform);

            BugSpawnPoint b = Add<BugSpawnPoint>("BugSpawn" + (i + 1), null, new Vector3(3f * side, 0f, -20f));
            // Both bug spawns share the same X ranges and Z values.
            b.MinStartX = -3f;
            b.MaxStartX = 3f;
            b.MinEndX = -1.5f;
            b.MaxEndX = 1.5f;
            b.FirstZ = 3f;
            b.ZAttackStart = 4f;
            b.ZAttackStop = 11f;
            b.ZAttack = 13f;
            bugPoints.Add(b.transform);
        }
        for (int i = 0; i < 3; i++)
        {
            // i = 0, 1, 2 gives x = -4, 0, 4 and z = -14, -18, -14. The first spawn's offset is -2
            // and the others' +2.
            HumanoidSpawn h = Add<HumanoidSpawn>("HumanoidSpawn" + (i + 1), null, new Vector3(4f * (i - 1), 0f, i == 1 ? -18f : -14f));
            h.offset = i == 0 ? -2f : 2f;
            // Each spawn has a 1.4 × 2.4 × 0.3 cover box, placed at its offset.
            Box(Obj("Cover", h.transform, new Vector3(h.offset, 1f, 0.6f)), new Vector3(1.4f, 2.4f, 0.3f));
            // A humanoid is built directly under each spawn, moving along X with the spawn's
            // offset.
            HumanoidEnemy e = Enemy<HumanoidEnemy>("Humanoid", h.transform, "humanoid", HumanoidAnims, 2f);
            e.Etalon = true;
            e.Direction = Axis.X;
            e.Offset = h.offset;
        }
        // The creator is given only the mutant and bug prefabs with their spawn points; the
        // humanoids are already in the scene.
        EnemyCreator creator = Add<EnemyCreator>("EnemyCreator", null);
        creator.SpawnData = new List<EnemySpawnData>
        {
            new EnemySpawnData { Type = EnemyType.MUTANT, Prefab = mutant, SpawnPoint = mutantPoints },
            new EnemySpawnData { Type = EnemyType.BUG, Prefab = bug, SpawnPoint = bugPoints }
        };

        GameObject smoke = Anim("Smoke", null, "fx_smoke_").gameObject;
        smoke.transform.localPosition = new Vector3(0f, 3f, -15f);
        // The smoke animation is tagged "Effects" and carries SceneEffects.
        smoke.tag = "Effects";
        smoke.AddComponent<SceneEffects>();
        UISpriteAnimation boom = Anim("grenadeExplosion", null, "grenade_explosion_", false);
        boom.transform.localPosition = new Vector3(0f, 1f, -10f);
        // The grenade explosion starts with its sprite disabled and does not loop.
        boom.GetComponent<UISprite>().enabled = false;

        Transform ui = UI();
        Transform gc = Add<UIGameControl>("GameControl", ui).transform;
        Sprite("FadeMain", gc);
        UIGameMenu hud = Menu<UIGameMenu>("GameMenu", gc, "PauseButton=#pause", "GrenadeButton=#grenade", "ReloadButton=#reload",
            "FireButton=#fire", "LabelGame=", "LabelKills=", "LabelAmmo=", "LabelGrenade=");
        Add<UISlider>("HealthBar", hud.transform);
        Obj("SplatterPanel", hud.transform, Vector3.zero);
        Obj("HitsPanel", hud.transform, Vector3.zero);
        hud.SplatterPrefab = splatter;
        hud.HitsPrefab = hits;
        hud.grenadePrefab = grenade;
        // The end-game menu holds victory, time, kills, bullets, hits and headshot labels, each
        // with an empty value label, followed by its buttons.
        UIEndGameMenu end = Menu<UIEndGameMenu>("EndGameMenu", gc, "LabelTitle=#end_victory", "LabelTimeTitle=#end_time", "LabelTime=",
            "LabelKillsTitle=#end_kills", "LabelKills=", "LabelBulletsTitle=#end_bullets_fired", "LabelBullets=",
            "LabelHitsTitle=#end_hits", "LabelHits=", "LabelHeadshotsTitle=#end_hit_headshot", "LabelHeadshots=",
            "PlayButton=#next", "ShareButton=#share", "MainMenuButton=#main_menu");
        end.win = Sprite("Win", end.transform).gameObject;
        end.lose = Sprite("Lose", end.transform).gameObject;
        UIPauseGameMenu pause = Menu<UIPauseGameMenu>("PauseMenu", gc, "Fade=", "LabelTitle=#pause_title", "ResumeButton=#resume",
            "MainMenuButton=#main_menu", "SettingsButton=#settings", "CloseButton=#close");
        // The pause menu's "Fade" entry becomes an EventButton through Menu, so it can be looked
        // up here.
        pause.FadeBtn = pause.transform.FindChild("Fade").GetComponent<EventButton>();
        Menu<UIQuitGameMenu>("QuitGameMenu", gc, "LabelTitle=#quit_game_title", "NoButton=#no", "CloseButton=#close", "YesButton=#yes");
        Menu<UISorryGameMenu>("SorryGameMenu", gc, "Fade=", "LabelTitle=#sorry_title", "LabelDesc=#sorry_desc", "CloseButton=#close");
        Menu<UINoHealMenu>("NoHealMenu", gc, "LabelTitle=#no_heal_title", "LabelDesc=#no_heal_desc", "BuyButton=#buy_health",
            "CloseButton=#close", "BackButton=#back");
        Menu<UIPrepareMenu>("PrepareMenu", gc, "LabelTitle=#briefing", "LabelStageTitle=#stage", "LabelStage=", "LabelGoalTitle=#goal",
            "LabelGoal=", "LabelAmmoTitle=#ammo", "LabelCount=", "BuyButton=#buy_grenades", "PlayButton=#play");
        Menu<UIRateMenu>("RateMenu", gc, "LabelTitle=#rate_title", "LabelDesc=#rate_desc", "NoButton=#later", "YesButton=#rate");
        Settings(gc);
        // Every GameControl child except FadeMain starts inactive, settings included. ConfigMenu
        // is added after this loop, so it stays active.
        foreach (Transform m in gc)
            m.gameObject.SetActive(m.name == "FadeMain");

        Aim aim = Add<Aim>("Aim", ui);
        aim.crosshair = Sprite("Crosshair", aim.transform);
        aim.touchArea = Add<ButtonListener>("AimArea", aim.transform);
        // The aim touch area gets a 1280 × 800 box collider.
        Box(aim.touchArea.gameObject, new Vector3(1280, 800, 1));
        aim.reloadIndicator = Add<UISlider>("ReloadIndicator", aim.transform);
        Sprite("BlackPanel", Menu<UIConfigMenu>("ConfigMenu", gc, "ConfigButton=#config").transform);

        // The look controller ties the weapon, the aim, the weapon camera and the main camera
        // together.
        WeaponLookController look = Add<WeaponLookController>("WeaponLookController", null);
        look.weapon = weapon;
        look.aim = aim;
        look.shootCamera = gun;
        look.enemyCamera = main;
    }

    /// <summary>
    /// The UI root, far below the game world so that shots never meet its colliders, with the UI
    /// camera.
    /// </summary>
    static Transform UI()
    {
        // The UI root sits at y = -2000 with a scale of 2/800 = 0.0025, so 800 UI units span 2
        // world units.
        GameObject root = Obj("UIRoot", null, new Vector3(0f, -2000f, 0f));
        root.AddComponent<UIRoot>();
        root.transform.localScale = Vector3.one * (2f / 800f);
        // An orthographic UI camera with UICamera and CameraResizer; Launcher reads
        // UICamera.currentCamera for touch points.
        Camera cam = Add<Camera>("Camera", root.transform);
        cam.orthographic = true;
        cam.gameObject.AddComponent<UICamera>();
        cam.gameObject.AddComponent<CameraResizer>();
        return root.transform;
    }

    static Camera Cam(string name, Transform rig)
    {
        // Each camera sits 1 unit above the rig with a 60° field of view.
        Camera c = Add<Camera>(name, rig, new Vector3(0f, 1f, 0f));
        c.fieldOfView = 60f;
        return c;
    }

    static void Settings(Transform parent)
    {
        UISettingsMenu s = Menu<UISettingsMenu>("SettingsMenu", parent, "Fade=", "LabelTitle=#settings_title", "LabelSensitivity=#sensitivity",
            "SoundButton=#sound", "MusicButton=#music", "EffectsButton=#effects", "LabelLanguage=#language", "CloseButton=#close");
        // The settings "Fade" entry, made a button by Menu, is kept as FadeBtn.
        s.FadeBtn = s.transform.FindChild("Fade").GetComponent<EventButton>();
        UISlider slider = Add<UISlider>("SensitivitySlider", s.transform);
        // The sensitivity slider sends its events to the settings menu and has a 400 × 40 size and
        // box collider.
        slider.eventReceiver = s.gameObject;
        slider.fullSize = new Vector2(400f, 40f);
        Box(slider.gameObject, new Vector3(400, 40, 1));
        Sprite("Thumb", slider.transform);
        UIPopupList popup = Add<UIPopupList>("LanguagePopup", s.transform);
        // The language popup carries LanguageSelection and a 300 × 50 box.
        popup.gameObject.AddComponent<LanguageSelection>();
        Box(popup.gameObject, new Vector3(300, 50, 1));
    }

    static void Flare(Transform play)
    {
        ButtonFlareEffect fx = Add<ButtonFlareEffect>("Flare", play);
        // The flare's timing is set to 2 and 1. Of its two items, only the second rotates, and
        // each has two data keys moving between x = -100 and x = 100.
        fx.effectTime = 2f;
        fx.effectPauseTime = 1f;
        fx.items = new List<FlareItem>();
        for (int i = 0; i < 2; i++)
        {
            FlareItem item = Sprite("FlareItem" + i, fx.transform).gameObject.AddComponent<FlareItem>();
            item.rotate = i == 1;
            item.data = new List<FlareItemData>
            {
                new FlareItemData { t2 = 0.5f, a1 = 0f, p1 = new Vector3(-100f, 0f, 0f) },
                new FlareItemData { t2 = 1f, a2 = 0f, p2 = new Vector3(100f, 0f, 0f) }
            };
            fx.items.Add(item);
        }
    }

    /// <summary>
    /// An enemy of height h: body and head colliders (EnemyOrgan, the head a headshot), an animation
    /// child per name (kind_name_ frames), and its hidden HealthBar slider.
    /// </summary>
    static T Enemy<T>(string name, Transform parent, string kind, string[] anims, float h) where T : BaseEnemy
    {
        // For h = 2, the body box is centred at y = 0.8 with size 1 × 1.6 × 0.4, and the head box
        // at y = 1.8 with size 0.5 × 0.4 × 0.4.
        T e = Add<T>(name, parent);
        Box(Add<EnemyOrgan>("Body", e.transform, new Vector3(0f, h * 0.4f, 0f)).gameObject, new Vector3(h * 0.5f, h * 0.8f, 0.4f));
        EnemyOrgan head = Add<EnemyOrgan>("Head", e.transform, new Vector3(0f, h * 0.9f, 0f));
        head.Headshot = true;
        Box(head.gameObject, new Vector3(h * 0.25f, h * 0.2f, 0.4f));
        foreach (string a in anims)
            Anim(a, e.transform, Prefix(kind, a)).transform.localPosition = new Vector3(0f, h * 0.5f, 0f);
        // The health bar sits 0.2 above the top and starts inactive.
        GameObject bar = Add<UISlider>("HealthBar", e.transform, new Vector3(0f, h + 0.2f, 0f)).gameObject;
        Sprite("Fill", bar.transform);
        bar.SetActive(false);
        e.HealthBar = bar;
        return e;
    }

    static string Prefix(string kind, string anim)
    {
        // Lowercases the animation name; for example, ("bug", "MeleeAttack") gives
        // "bug_meleeattack_".
        return kind + "_" + anim.ToLowerInvariant() + "_";
    }

    /// <summary>
    /// A menu with its labels and buttons: each spec is "Name=text", a label when the name starts
    /// with "Label", else a button.
    /// </summary>
    static T Menu<T>(string name, Transform parent, params string[] specs) where T : Component
    {
        T menu = Add<T>(name, parent);
        foreach (string spec in specs)
        {
            // The spec is split at the first '='. An empty text, as in "LabelDesc=", gives an
            // empty label, and a spec without '=' throws from Substring.
            int i = spec.IndexOf('=');
            string child = spec.Substring(0, i), text = spec.Substring(i + 1);
            // Only names beginning with "Label" become labels; "Fade=" therefore becomes a button
            // with an empty caption.
            if (child.StartsWith("Label"))
                Label(child, menu.transform, text);
            else
                Button(child, menu.transform, text);
        }
        return menu;
    }

    /// <summary>
    /// EventButton with a Label, a Background that its UIButton tints, and a collider.
    /// </summary>
    static EventButton Button(string name, Transform parent, string caption)
    {
        EventButton b = Add<EventButton>(name, parent);
        Label("Label", b.transform, caption);
        // The background sprite is set as the UIButton's tween target, and the button gets a 200 ×
        // 60 box.
        b.gameObject.AddComponent<UIButton>().tweenTarget = Sprite("Background", b.transform).gameObject;
        Box(b.gameObject, new Vector3(200, 60, 1));
        return b;
    }

    static UILabel Label(string name, Transform parent, string text)
    {
        UILabel l = Add<UILabel>(name, parent);
        l.text = text;
        return l;
    }

    static UISprite Sprite(string name, Transform parent, string frame = "blank")
    {
        UISprite s = Add<UISprite>(name, parent);
        s.atlas = atlas;
        s.spriteName = frame;
        return s;
    }

    static UISpriteAnimation Anim(string name, Transform parent, string prefix, bool loop = true)
    {
        // The sprite starts on frame prefix + "0" and the animation plays at 10 frames per second.
        UISpriteAnimation a = Sprite(name, parent, prefix + "0").gameObject.AddComponent<UISpriteAnimation>();
        a.namePrefix = prefix;
        a.loop = loop;
        a.framesPerSecond = 10;
        return a;
    }

    static void Box(GameObject go, Vector3 size)
    {
        go.AddComponent<BoxCollider>().size = size;
    }

    static T Add<T>(string name, Transform parent, Vector3 position = default(Vector3)) where T : Component
    {
        return Obj(name, parent, position).AddComponent<T>();
    }

    static GameObject Obj(string name, Transform parent, Vector3 position)
    {
        GameObject go = new GameObject(name);
        // The parent is set before the local position, rotation and scale are reset, so these
        // values are relative to that parent; a null parent makes a scene root.
        go.transform.parent = parent;
        go.transform.localPosition = position;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }
}
