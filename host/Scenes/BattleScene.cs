/*
 * Builds the battle scene for every SP_n level name. Register maps each name to a closure that
 * calls Build with its level number. Build lays out the camera, the game manager with its banners
 * and windows, grid nodes and colliders for the road, water and guard tiles, and the home with two
 * towers. It then makes the unit and item prefabs, passes them to Prefabs.PlayerController,
 * instantiates that controller, and sets up the spawner and battle manager with a wave list
 * derived from the level number. The helpers below build those prefabs, and Stats gives the home,
 * the guards and the enemies their shared fields.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Spawn = EnemySpawner.SPAWN_ENEMY;
using Key = GameData.KeyID;
using Field = GWUtility.MapData.FieldTypeID;

/// <summary>
/// The battle scene that every SP_n level number uses: one small map (a road from the spawner on
/// the left to the home on the right, guard tiles beside it, a water strip across it), each number
/// with its own small wave list and bonus keys.
/// </summary>
static class BattleScene
{
    /// <summary>
    /// Both modes switch on only for these exact level numbers: level 8 forces play and level 17 is
    /// played at night.
    /// </summary>
    public const int ForcePlayLevel = 8, NightLevel = 17;
    /// <summary>
    /// The three ray masks that Build gives the controller are made from the ground, character and
    /// enemy layers. MarkLayer is not among them, so marks, water, shots and items sit on a layer
    /// those rays skip.
    /// </summary>
    public const int GroundLayer = 8, CharacterLayer = 9, EnemyLayer = 10, MarkLayer = 2;
    /// <summary>
    /// Road is the z row the road runs along, from x 0 to HomeX. WaterX is the column where the
    /// water strip crosses it, and HomeX is the last road column, where the home stands.
    /// </summary>
    public const int Road = 4, WaterX = 6, HomeX = 11;
    /// <summary>
    /// Each of these columns gets a guard tile on both sides of the road, at z 3 and z 5, which
    /// makes ten guard tiles in all.
    /// </summary>
    public static readonly int[] GuardX = { 2, 3, 4, 8, 9 };

    /// <summary>Keys a first win unlocks, by level (the bonus window describes the same ones).</summary>
    static readonly Key[][] Bonus = {
        new[] { Key.BeastMaster }, new[] { Key.Wolf }, new[] { Key.BattleLv2 }, new[] { Key.Stone },
        new[] { Key.BattleLv3 }, new[] { Key.Bomb, Key.EditableSoldier }, new[] { Key.Achievment },
        new[] { Key.Shop, Key.MeleeWeaponV2, Key.ArrowWeaponV2, Key.BeastMasterWeaponV2, Key.SpearWeaponV2 },
        new[] { Key.Spear }, new[] { Key.Box }, new[] { Key.Frog }, new[] { Key.SoldierCamp },
        new[] { Key.ItemBox1, Key.ItemBox2, Key.ItemBox3 }, new[] { Key.MonsterCamp },
        new[] { Key.WolfSkill, Key.WaterSkill, Key.FlySkill }, new[] { Key.Wizard },
        new[] { Key.Fly }, new[] { Key.ArcadeMode1 }, new[] { Key.Trap_Land }, new[] { Key.WizardWeaponV2 },
        new[] { Key.Trap_Poision }, new[] { Key.ArcadeMode2 },
        new[] { Key.MeleeWeaponV3, Key.ArrowWeaponV3, Key.BeastMasterWeaponV3, Key.SpearWeaponV3 },
        new[] { Key.Giant, Key.GaintWeaponV2, Key.GaintWeaponV3 }, new[] { Key.TimeStop },
        new[] { Key.ArcadeMode3 }, new[] { Key.ArcadeMode4 },
        new[] { Key.ArcadeMode5 }, new[] { Key.GoldLv1 }, new[] { Key.GoldLv2 }, new[] { Key.GoldLv3 },
        new[] { Key.Gallery } };

    /// <summary>
    /// Adds one scene builder for each level number to the engine's scene table.
    /// </summary>
    public static void Register(GameHost host)
    {
        // Levels run from 1 through MAX_LEVELS, so Build can index Bonus[level - 1]. Every such
        // level must fall within Bonus's 32 entries.
        for (int n = 1; n <= GameData.MAX_LEVELS; ++n)
        {
            // Each closure needs its own copy of the level. A C# for-loop variable is shared by
            // every iteration, so capturing n directly would give all closures the value n has
            // after the loop ends.
            int level = n;
            // Build runs only when this lambda is invoked, not at registration.
            Engine.Scenes["SP_" + n] = () => Build(level);
        }
    }

    /// <summary>
    /// Builds one level in order. The units must exist before the player controller, because
    /// Prefabs.PlayerController copies each button's cost into its unit. The controller is
    /// instantiated only after its battle fields are set. Wave arrays are sized last, from the
    /// level number.
    /// </summary>
    static void Build(int level)
    {
        // This is the middle of the 12-by-9 area that the camera limits mark out: x from 0 to 12,
        // z from 0 to 9, giving a centre of (6, 4.5).
        Vector3 centre = new Vector3(6, 0, 4.5f);
        Prefabs.Object("CameraPoint", centre).AddComponent<CameraPoint>();
        Prefabs.Object("CameraPoint1", centre).AddComponent<CameraPoint1>();
        GameCamera cam = Prefabs.MainCamera(centre, Vector3.zero).gameObject.AddComponent<GameCamera>();
        cam.m_LimitCamera = true;
        // The left and right limits differ only in z (9 and 0). The top and bottom limits differ
        // only in x (12 and 0).
        cam.m_LimitsLeft = Prefabs.Object("LimitLeft", new Vector3(0, 0, 9)).transform;
        cam.m_LimitsRight = Prefabs.Object("LimitRight", new Vector3(0, 0, 0)).transform;
        cam.m_LimitsBottom = Prefabs.Object("LimitBottom", new Vector3(0, 0, 0)).transform;
        cam.m_LimitsTop = Prefabs.Object("LimitTop", new Vector3(12, 0, 0)).transform;

        GameObject gmo = Prefabs.Object("GameManager");
        // The sound source is added on the manager's own object, next to the music clips set
        // below.
        gmo.AddComponent<AudioSource>();
        GameManager gm = gmo.AddComponent<GameManager>();
        gm.m_skin = Art.Skin("battleskin");
        // The ready-go banner shows for 1.5 seconds. The game-over and level-finish texts show for
        // 3 seconds.
        gm.m_ReadyGoPrefab = Banner("readygo", 1.5f);
        gm.m_GameOverText = Banner("gameover_text", 3);
        gm.m_LevelFinishText = Banner("levelfinish_text", 3);
        gm.m_GamePauseWnd = Window<GamePauseWindow>("pause");
        gm.m_GameOverWindow = Window<GameOverWindow>("gameover");
        gm.m_LevelFinishWindow = Window<LevelFinishWindow>("levelfinish");
        // The bonus window keeps a reference to the level-finish window prefab made just above.
        gm.m_BonusWindow = BonusWindow(gm.m_LevelFinishWindow);
        gm.m_MainMusic = new[] { Art.Clip("battle_music", 60) };
        gm.m_ActivMusic = Art.Clip("activ");
        gm.m_TimestopMusic = Art.Clip("timestop");

        // The map: GridNodes for the guard tiles (blocked), the road and the water strip.
        GWUtility gw = Prefabs.Object("GridMap").AddComponent<GWUtility>();
        // The grid is 16 by 12 tiles. The bound's right edge is the last index on each axis: 15
        // and 11.
        gw.MapSizeX = 16;
        gw.MapSizeZ = 12;
        gw.m_Bound = new GWUtility.MAPBound { rightX = 15, rightZ = 11 };
        // Makes twelve road nodes, x 0 to 11 on row 4. The node at x 6 is typed as water, and none
        // of them is blocked.
        for (int x = 0; x <= HomeX; ++x) Node(x, Road, x == WaterX ? Field.CanNotStandWater : Field.CanNotStand, false);
        // Rows 2 to 6 of the water column are covered, skipping row 4, which the road loop already
        // made. These four nodes plus that one give the five-tile strip that the water collider
        // spans.
        for (int z = Road - 2; z <= Road + 2; ++z) if (z != Road) Node(WaterX, z, Field.CanNotStandWater, false);
        // Guard tiles are the only blocked nodes.
        foreach (int x in GuardX) { Node(x, Road - 1, Field.GuardPosition, true); Node(x, Road + 1, Field.GuardPosition, true); }
        GameObject ground = Prefabs.Object("Ground");
        ground.tag = "Plane";
        ground.layer = GroundLayer;
        // The ground box is centred at (8, -0.05, 6) with size 16 × 0.1 × 12. It spans the whole
        // grid, and its top face lies at y = 0.
        BoxCollider gc = ground.AddComponent<BoxCollider>();
        gc.center = new Vector3(8, -0.05f, 6);
        gc.size = new Vector3(16, 0.1f, 12);
        // The collider is centred at (6.5, 4.5) and is 5 long in z, so it covers z 2 to 7: the
        // same five tiles as the water nodes.
        GameObject water = Prefabs.Object("Water", new Vector3(WaterX + 0.5f, 0, Road + 0.5f));
        water.layer = MarkLayer;
        water.AddComponent<BoxCollider>().size = new Vector3(1, 0.01f, 5);

        // The home with its two towers at the end of the road.
        GameObject ball = Projectile("tower_ball", 2, 10);
        // This point is the centre of the last road tile, (11.5, 0, 4.5). The spawner's target
        // uses the same point.
        Vector3 homePos = new Vector3(HomeX + 0.5f, 0, Road + 0.5f);
        GameObject ho = Prefabs.Object("Home", homePos);
        ho.tag = "Home";
        ho.AddComponent<AudioSource>();
        // The collider's centre is raised half a unit, so its box sits on the ground rather than
        // half below it.
        ho.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        BuildingHome home = ho.AddComponent<BuildingHome>();
        // The home belongs to the Blue group with 1000 life. It has no power, range or cost.
        Stats(home, ActionBase.PlayerGroupID.Blue, GameData.ItemMapID.NULL, 1000, 0, 0, 0);
        home.m_CharacterType = ActionBase.CharacterTypeID.Building;
        home.m_DefenseType = ActionBase.DefenseTypeID.Building;
        home.m_HasAnimation = false;
        // The towers stand 2 up and 2 to either side along z, at z 2.5 and 6.5. Both share one
        // ball prefab.
        home.m_tower1 = Tower(homePos + new Vector3(0, 2, -2), ball);
        home.m_tower2 = Tower(homePos + new Vector3(0, 2, 2), ball);

        // The units, pets and items the toolbar buttons create (ItemMapID order).
        GameObject arrow = Projectile("arrow", 1, 10), spear = Projectile("spear", 1.5f, 10);
        // The giant's rock is the only arced shot, with power 4 and speed 6.
        GameObject rock = Projectile("giant_rock", 4, 6, true), spit = Projectile("spit", 1, 8);
        // The order must follow ItemMapID from 0, because Prefabs.PlayerController gives units[i]
        // to button i. The list must have at least GuardItemCount entries. The guard arguments are
        // life, power, range, battle type, the ground/air/water targets, and the shot.
        GameObject[] units = {
            Guard<GuardMelee>("melee", GameData.ItemMapID.Melee, 12, 2, 1.5f, ActionBase.BattleTypeID.Melee, true, false, false),
            Guard<BasicGuard>("archer", GameData.ItemMapID.LongRange, 8, 1, 3, ActionBase.BattleTypeID.LongRange, true, true, false, arrow),
            Guard<GuardBeastMaster>("beastmaster", GameData.ItemMapID.BeastMaster, 10, 1.5f, 2, ActionBase.BattleTypeID.Melee, true, false, false),
            Guard<GuardSpear>("spearman", GameData.ItemMapID.Spear, 8, 1.5f, 3, ActionBase.BattleTypeID.Water, true, false, true, spear),
            Guard<Wizard>("dancer", GameData.ItemMapID.Wizard, 8, 0, 1, ActionBase.BattleTypeID.Magic, false, false, false),
            Guard<BasicGuard>("giant", GameData.ItemMapID.Giant, 15, 1, 3, ActionBase.BattleTypeID.Destroy, true, false, false, rock),
            Guard<GuardWolf>("wolf", GameData.ItemMapID.Wolf, 8, 1, 1.5f, ActionBase.BattleTypeID.Melee, true, false, false),
            Guard<GuardWater>("frog", GameData.ItemMapID.Frog, 6, 1, 3, ActionBase.BattleTypeID.Water, true, false, true, spit),
            Guard<GuardWolf>("bat", GameData.ItemMapID.Fly, 6, 1, 3, ActionBase.BattleTypeID.LongRange, false, true, false, spit),
            Item<FallObject>("stone", 5, 3), Item<BombObject>("bomb", 5, 2), Item<ManMadeLand>("box", 0, -1),
            Item<Trap>("cage", 3, -1), Item<PoisionObject>("poison", 0.2f, 5), Item<TimeStop>("timestop", 0, 8) };

        // The player, with the shared controller prefab and its battle-only parts.
        GameObject pco = Prefabs.PlayerController(PlayerController.StateID.Battle, units);
        // This is the prefab's component. Every field set on it below must be in place before the
        // Instantiate call that follows.
        PlayerController pc = pco.GetComponent<PlayerController>();
        // The free-meat button (item MEAT) that the forced-play toolbar holds.
        GUIButtonItem mb = Prefabs.Button<GUIButtonItem>("unit_MEAT", (int)GameData.ItemMapID.MEAT, 80, 60);
        mb.m_ItemID = GameData.ItemMapID.MEAT;
        mb.m_Creationtype = PlayerController.CreationTYPEID.USEUP;
        mb.m_NumberObj = pc.m_NumberObject;
        // Resizing to MEAT + 1 makes index MEAT valid. The buttons already in the array keep their
        // positions.
        Array.Resize(ref pc.m_ButtonPrefabs, (int)GameData.ItemMapID.MEAT + 1);
        pc.m_ButtonPrefabs[(int)GameData.ItemMapID.MEAT] = mb.gameObject;
        pc.m_PlayerArrowObj = Mark("guard_mark", 0);
        pc.m_AttackArrowObj = Mark("attack_mark", 1);
        pc.m_AddMeatObj = Hint();
        // With layers 8, 9 and 10, the masks are 256, 512 and 1024.
        pc.m_RayLayer_Ground = 1 << GroundLayer;
        pc.m_RayLayer_Character = 1 << CharacterLayer;
        pc.m_RayLayer_Enemy = 1 << EnemyLayer;
        pc.m_MyGroupID = ActionBase.PlayerGroupID.Blue;
        // Level 8 (index 7) unlocks the shop and the four V2 weapons.
        pc.m_Bonus = Bonus[level - 1];
        pc.m_ForcePlayMode = level == ForcePlayLevel;
        pc.m_NightPlayMode = level == NightLevel;
        // Only these four buttons are active, and the free-meat button is one of them.
        pc.m_ActivGuardItem = new[] { GameData.ItemMapID.Melee, GameData.ItemMapID.LongRange,
            GameData.ItemMapID.BeastMaster, GameData.ItemMapID.MEAT };
        Object.Instantiate(pco);

        // The enemies come from the spawner on the left and walk the road to the home.
        GameObject meatItem = MeatItem();
        // Arguments are life, speed, cost and dropped item. Basic1 has life 5 and cost 10 and
        // drops nothing. Basic2 has life 7 and cost 15 and drops the meat. The flyer has life 4,
        // speed 2.5 and cost 12.
        GameObject b1 = Enemy<BasicEnemy>("enemy_basic1", ActionBase.EnemyID.Basic1, 5, 2, 10, null);
        GameObject b2 = Enemy<BasicEnemy>("enemy_basic2", ActionBase.EnemyID.Basic2, 7, 2, 15, meatItem);
        GameObject f1 = Enemy<FlyEnemy>("enemy_fly1", ActionBase.EnemyID.Fly1, 4, 2.5f, 12, null);
        // The spawner sits on the first road tile, (0.5, 4.5), at the opposite end from the home.
        EnemySpawner sp = Prefabs.Object("EnemySpawner", new Vector3(0.5f, 0, Road + 0.5f)).AddComponent<EnemySpawner>();
        sp.m_MyGroupID = ActionBase.PlayerGroupID.Red;
        // Slot 0 holds the basic1 prefab, slots 1 to 8 the basic2 prefab, and slot 9 the flyer.
        sp.Enemies = new[] { b1, b2, b2, b2, b2, b2, b2, b2, b2, f1 };
        sp.m_TargetPosition = new[] { homePos };
        BattleManager bm = Prefabs.Object("BattleManager").AddComponent<BattleManager>();
        bm.m_Spawners = new[] { sp };
        bm.m_FinalWave = Banner("final_wave", 2);
        // Each of the five battle types gets a default-constructed weight.
        bm.m_MeleeWeigth = new BattleManager.AttackWeight();
        bm.m_LongRangeWeigth = new BattleManager.AttackWeight();
        bm.m_MagicWeigth = new BattleManager.AttackWeight();
        bm.m_WaterWeigth = new BattleManager.AttackWeight();
        bm.m_DestroyWeigth = new BattleManager.AttackWeight();
        // Level n: 2 + (n-1)/8 waves of 2 + (n-1)/6 enemies; odd waves lead with a meat carrier, and
        // from level 4 the last wave ends with a flyer.
        int waves = 2 + (level - 1) / 8, size = 2 + (level - 1) / 6;
        // The wave list and the timer list are sized together, so each wave has a timer.
        sp.m_SpawnEnemies = new EnemySpawner.EnemyWave[waves];
        bm.m_WaveTimer = new float[waves];
        // For example, level 13 gets 2 + 12/8 = 3 waves of 2 + 12/6 = 4 enemies. Wave 0 is four
        // BASIC1. Wave 1 starts with BASIC2. Wave 2 ends with Fly1, because 13 ≥ 4.
        for (int w = 0; w < waves; ++w)
        {
            Spawn[] e = new Spawn[size];
            for (int i = 0; i < size; ++i) e[i] = Spawn.BASIC1;
            if (w % 2 == 1) e[0] = Spawn.BASIC2;
            // On levels 4 and 5, size is 2 and there are two waves, so the last wave is BASIC2
            // then Fly1.
            if (level >= 4 && w == waves - 1) e[size - 1] = Spawn.Fly1;
            sp.m_SpawnEnemies[w] = Wave(e);
            // The first wave's timer is 2 and every later wave's is 4.
            bm.m_WaveTimer[w] = w == 0 ? 2 : 4;
        }
    }

    /// <summary>
    /// Fills one wave: it starts at time 1, with the period set to 1.2.
    /// </summary>
    static EnemySpawner.EnemyWave Wave(Spawn[] enemies)
    {
        EnemySpawner.EnemyWave w = new EnemySpawner.EnemyWave { m_StartTime = 1, m_TimePeriod = 1.2f };
        // Sets the fields enemy1, enemy2… by name through reflection. The wave size must not
        // exceed the number of enemyN fields the type declares.
        for (int i = 0; i < enemies.Length; ++i) typeof(EnemySpawner.EnemyWave).GetField("enemy" + (i + 1)).SetValue(w, enemies[i]);
        return w;
    }

    /// <summary>
    /// Adds one grid node at the centre of tile (x, z).
    /// </summary>
    static void Node(int x, int z, Field type, bool blocked)
    {
        GameObject go = Prefabs.Object("GridNode", new Vector3(x + 0.5f, 0, z + 0.5f));
        go.tag = "GridNode";
        GridNode n = go.AddComponent<GridNode>();
        // A node size of 1 matches the one-unit tiles that the +0.5 offsets centre on.
        n.m_NodeSize = 1;
        n.m_IsBlocked = blocked;
        n.m_MapData = new GWUtility.MapData { fieldtype = type };
    }

    /// <summary>A centred 2D picture shown for a while (ready-go, game over, level finish, final wave).</summary>
    static GameObject Banner(string name, float time)
    {
        // x 0.5 and y 0.6 place the picture across the middle and a little above centre.
        GameObject go = Prefabs.Object(name, new Vector3(0.5f, 0.6f, 5));
        GUITexture t = go.AddComponent<GUITexture>();
        t.texture = Art.Tex(name, 400, 100);
        // An inset of half the size on each axis (-200, -50) centres the 400 × 100 picture on that
        // point.
        t.pixelInset = new Rect(-200, -50, 400, 100);
        go.AddComponent<AutoDestroy>().m_showTime = time;
        return Engine.Prefab(go);
    }

    /// <summary>A result or pause window: the skin with its button styles, and the pictures of its kind.</summary>
    static GameObject Window<T>(string name) where T : SimpleWindow
    {
        // All three windows share one skin with six named button styles. Each gets a 600 × 450
        // picture and the "backdrop" texture instead of the default one.
        T w = Prefabs.Window<T>(name, Art.Skin("windowskin", ("CloseBut", 80, 80), ("return", 80, 80), ("ButHelp", 80, 80),
            ("replay", 80, 80), ("butnext", 80, 80), ("toggle", 120, 40)), 600, 450, "backdrop");
        // Each call makes its own fade-in prefab. Only the three window kinds below take one.
        GameObject fade = Prefabs.Fade(FadeImage.TYPEID.FadeIn);
        if (w is GamePauseWindow p) { p.m_UIPause = Art.Tex("ui_pause", 300, 60); p.m_FadeInObj = fade; }
        if (w is GameOverWindow o)
        {
            o.m_UIFail = Art.Tex("ui_fail", 300, 60);
            o.m_Icons = new Texture[] { Art.Tex("icon_score", 40, 40), Art.Tex("icon_shell", 40, 40) };
            o.m_Warning = Art.Tex("warning", 40, 40);
            o.m_FadeInObj = fade;
        }
        if (w is LevelFinishWindow f)
        {
            f.m_UIApprove = Art.Tex("ui_approve", 300, 60);
            f.m_StarBase = Art.Tex("star_base", 48, 48);
            f.m_Star = Art.Tex("star", 48, 48);
            f.m_Icons = new Texture[] { Art.Tex("icon_health", 40, 40), Art.Tex("icon_score", 40, 40), Art.Tex("icon_shell", 40, 40) };
            f.m_FadeInObj = fade;
        }
        return w.gameObject;
    }

    /// <summary>
    /// Builds the bonus window prefab, linked to the level-finish window it is given.
    /// </summary>
    static GameObject BonusWindow(GameObject finish)
    {
        GameObject go = Prefabs.Object("bonus_window");
        BonusWindow b = go.AddComponent<BonusWindow>();
        // A white flash that fades in and out once, then goes.
        GameObject flash = Prefabs.Fade(FadeImage.TYPEID.RepeatOnce);
        FadeImage fi = flash.GetComponent<FadeImage>();
        fi.m_WndID = 1001;
        // A fade speed of 2 and a one-second AutoDestroy bound how long the white flash lasts.
        fi.m_fadeSpeed = 2;
        fi.m_ShowImage = Art.Tex("fade_white", 16, 16);
        flash.AddComponent<AutoDestroy>().m_showTime = 1;
        b.m_FadeWhite = flash;
        b.m_LevelFinishWindow = finish;
        b.m_TreasureButton = Prefabs.Button("btn_treasure", 0, 120, 80);
        b.m_UIBonusText = Art.Tex("ui_bonus", 300, 50);
        b.m_skin = Art.Skin("bonusskin", ("butbonus", 100, 50));
        b.m_FadeDark = Art.Tex("fade_dark", 16, 16);
        b.m_WindowImage = Art.Tex("bonus_window", 600, 450);
        // There is one icon per level number, named bonus_icon0, bonus_icon1, and so on.
        b.m_ItemIcons = Art.Texs("bonus_icon", GameData.MAX_LEVELS);
        return Engine.Prefab(go);
    }

    /// <summary>A placement marker over a guard tile (type 0) or an item tile (type 1); its collider is
    /// on a layer no ray of the game asks for, so only the screen dump sees it.</summary>
    static GameObject Mark(string name, int type)
    {
        GameObject go = Prefabs.Object(name);
        go.layer = MarkLayer;
        go.AddComponent<MeshRenderer>();
        // The flat box is one tile wide and 0.01 high.
        go.AddComponent<BoxCollider>().size = new Vector3(1, 0.01f, 1);
        // Type 0 is the guard mark and type 1 is the attack mark, matching the two calls in Build.
        go.AddComponent<PlayerArrow>().TYPEID = type;
        return Engine.Prefab(go);
    }

    /// <summary>The floating "+N" text.</summary>
    static GameObject Hint()
    {
        // The hint object carries a text mesh, a renderer and the GHint script.
        GameObject go = Prefabs.Object("hint");
        go.AddComponent<TextMesh>();
        go.AddComponent<MeshRenderer>();
        go.AddComponent<GHint>();
        return Engine.Prefab(go);
    }

    /// <summary>
    /// The tower object is returned directly as the home's tower. Unlike the other helpers, it is
    /// not passed to Engine.Prefab.
    /// </summary>
    static BuildingTower Tower(Vector3 pos, GameObject ball)
    {
        GameObject go = Prefabs.Object("Tower", pos);
        go.AddComponent<AudioSource>();
        BuildingTower t = go.AddComponent<BuildingTower>();
        t.m_ThrowObject = ball;
        t.m_Shoot = Art.Clip("tower_shoot");
        return t;
    }

    /// <summary>A shot: straight or arced, it hurts the first unit of the other group it touches.</summary>
    static GameObject Projectile(string name, float power, float speed, bool arc = false)
    {
        GameObject go = Prefabs.Object(name);
        go.layer = MarkLayer;
        // A small trigger sphere with radius 0.2 sets off the hit.
        SphereCollider c = go.AddComponent<SphereCollider>();
        c.radius = 0.2f;
        c.isTrigger = true;
        ThrowObject t = go.AddComponent<ThrowObject>();
        t.m_Power = power;
        t.m_MoveSpeed = speed;
        t.m_ThrowTypeID = arc ? ThrowObject.ThrowTypeID.Arc : ThrowObject.ThrowTypeID.Straight;
        // The minimum angle is the negative of the speed: -10 for the arrow and tower ball, -6 for
        // the rock.
        t.m_MinAngle = -speed;
        return Engine.Prefab(go);
    }

    /// <summary>
    /// Sets the fields that the home, the guards and the enemies share.
    /// </summary>
    static void Stats(ActionBase a, ActionBase.PlayerGroupID group, GameData.ItemMapID type, float life, float power, float dist, int cost)
    {
        a.m_PlayerGroupID = group;
        a.m_SoldierType = type;
        // Life starts at its maximum.
        a.m_Life = a.m_MaxLife = life;
        a.m_Power = power;
        a.m_AttackDist = dist;
        a.m_Cost = cost;
        a.m_UpgradModelPrefabs = new Transform[0];
        // Enemies replace this upgrade cost list with an empty one.
        a.m_UpgradeCost = new[] { 0, 30, 50 };
        // Each call makes a separate life-bar prefab, so no two units share one.
        a.m_LifeBarObj = LifeBar();
    }

    /// <summary>
    /// Builds a life-bar prefab whose m_Bar points at a child fill object.
    /// </summary>
    static GameObject LifeBar()
    {
        GameObject go = Prefabs.Object("lifebar");
        LifeBar l = go.AddComponent<LifeBar>();
        GameObject fill = Prefabs.Object("lifebar_fill");
        fill.AddComponent<MeshRenderer>();
        fill.transform.parent = go.transform;
        l.m_Bar = fill.transform;
        return Engine.Prefab(go);
    }

    /// <summary>
    /// Every unit model and weapon model gets these six looping clips.
    /// </summary>
    static readonly string[] Clips = { "idle1", "run", "attack", "fail", "sleep", "hurt" };

    /// <summary>What every guard and enemy has: its sound source, a body-sized collider, and its kind of ActionBase.</summary>
    static T Unit<T>(string name, string tag, int layer) where T : ActionBase
    {
        GameObject go = Prefabs.Object(name);
        go.tag = tag;
        go.layer = layer;
        go.AddComponent<AudioSource>();
        BoxCollider c = go.AddComponent<BoxCollider>();
        c.center = new Vector3(0, 0.5f, 0);
        // A 0.8 × 1 × 0.8 box raised 0.5 spans y 0 to 1 and reaches 0.4 in front of the body.
        c.size = new Vector3(0.8f, 1, 0.8f);
        return go.AddComponent<T>();
    }

    /// <summary>A guard or pet of the player: model, weapon models, shots, life bar, selection ring.</summary>
    static GameObject Guard<T>(string name, GameData.ItemMapID id, float life, float power, float dist,
        ActionBase.BattleTypeID battle, bool ground, bool air, bool water, GameObject shot = null) where T : ActionBase
    {
        // Guards sit on CharacterLayer, which is in the controller's character ray mask (512).
        T a = Unit<T>(name, "Guards", CharacterLayer);
        // The cost stays 0 here. Prefabs.PlayerController overwrites it with the button's cost,
        // for example 50 for melee.
        Stats(a, ActionBase.PlayerGroupID.None, id, life, power, dist, 0);
        a.m_BattleType = battle;
        a.m_DefenseType = ActionBase.DefenseTypeID.LightArmored;
        a.m_AttackSpeed = 0.8f;
        // The ground flag sets both the light and the heavy armour targets.
        a.m_AttackPossible = new ActionBase.AttackPossible { LightArmored = ground, HarveyArmored = ground, Airforces = air, Water = water };
        a.m_AttckSound = Art.Clip(name + "_attack");
        GameObject mesh = Prefabs.Model(name + "_model", Clips);
        // Only the bat model gets the joint chain.
        if (id == GameData.ItemMapID.Fly) Joints(mesh, "joint15", "joint16", "joint17");
        a.m_MeshPrefab = mesh.transform;
        a.m_AttackAreaPrefab = Prefabs.Model("attack_area").transform;
        // In ItemMapID order, wolf, frog and bat come from Wolf onward. These pets cannot sleep,
        // while the six guards before them can.
        bool pet = id >= GameData.ItemMapID.Wolf;
        a.m_fly = id == GameData.ItemMapID.Fly;
        a.m_sleepEffects.m_canSleep = !pet;
        a.m_SleepEffectPrefab = Prefabs.Model("sleep_fx").transform;
        Transform[] weapons = { Prefabs.Model(name + "_weapon1", Clips).transform,
            Prefabs.Model(name + "_weapon2", Clips).transform, Prefabs.Model(name + "_weapon3", Clips).transform };
        // The same shot is used at all three weapon levels.
        GameObject[] shots = { shot, shot, shot };
        if (a is BasicGuard bg) { bg.m_WeaponPrefabs = weapons; bg.m_ThrowObject = shots; bg.m_useObjectHand = true; }
        if (a is GuardMelee gm) gm.m_WeaponPrefabs = weapons;
        if (a is GuardBeastMaster bm) { bm.m_WeaponPrefabs = weapons; bm.m_BubbleObj = shot; }
        if (a is Wizard wz) { wz.m_WeaponPrefabs = weapons; wz.m_MusicFXPrefab = Prefabs.Model("music_fx").transform; }
        if (a is GuardWolf wf) wf.m_ThrowObject = shots;
        if (a is GuardWater wt) wt.m_ThrowObject = shot;
        return Engine.Prefab(a.gameObject);
    }

    /// <summary>Adds the chain of child joints a model's bone lookup needs; the last one (the hand a
    /// shot starts from) is in front of the body at mid-height, clear of the unit's own collider.</summary>
    static void Joints(GameObject model, params string[] names)
    {
        // Each new joint is parented to the previous one, so the names form one nested chain.
        Transform parent = model.transform;
        foreach (string n in names)
        {
            Transform t = Prefabs.Object(n).transform;
            t.parent = parent;
            parent = t;
        }
        // The z offset of 0.7 is beyond the 0.4 half-depth of the unit collider, so a shot
        // starting at this hand is clear of its own body.
        parent.localPosition = new Vector3(0, 0.5f, 0.7f);
    }

    /// <summary>An item the player drops on a road or water tile; it acts on the units that touch it.</summary>
    static GameObject Item<T>(string name, float power, float lifetime) where T : AttackObject
    {
        GameObject go = Prefabs.Object(name);
        go.layer = MarkLayer;
        go.AddComponent<AudioSource>();
        SphereCollider c = go.AddComponent<SphereCollider>();
        // A trigger sphere with radius 0.5 covers one tile.
        c.radius = 0.5f;
        c.isTrigger = true;
        T a = go.AddComponent<T>();
        a.m_Power = power;
        a.m_LifeTime = lifetime;
        // Every item is given the same move speed, 3.
        a.m_MoveSpeed = 3;
        a.m_MeshPrefab = Prefabs.Model(name + "_model").transform;
        a.m_Sound = Art.Clip(name + "_sound");
        if (a is FallObject fo) fo.m_ExplosionEffects = Prefabs.Model("stone_dust").transform;
        if (a is BombObject bo)
        {
            bo.m_ExplosionEffects = Prefabs.Model("explosion_fx").transform;
            GameObject ex = Prefabs.Object("explosion");
            ex.layer = MarkLayer;
            SphereCollider ec = ex.AddComponent<SphereCollider>();
            ec.radius = 1.5f;
            ec.isTrigger = true;
            ExplosionObject eo = ex.AddComponent<ExplosionObject>();
            // The explosion is a separate prefab: a 1.5-radius trigger that can hit more than once
            // during its 0.3 seconds.
            eo.m_AttackOnce = false;
            eo.m_LifeTime = 0.3f;
            bo.m_ExplosionObject = Engine.Prefab(ex).transform;
        }
        if (a is Trap tr) tr.m_AttackType = Trap.AttackTypeID.Land;
        // The time stop lasts 3, within the item's 8-second lifetime.
        if (a is TimeStop ts) ts.m_time = 3;
        return Engine.Prefab(go);
    }

    /// <summary>An enemy of the Red group: it walks (or flies) to the home and hits what it meets.</summary>
    static GameObject Enemy<T>(string name, ActionBase.EnemyID id, float life, float speed, int cost, GameObject bonus) where T : ActionBase
    {
        // Enemies sit on EnemyLayer, which is in the controller's enemy ray mask (1024).
        T a = Unit<T>(name, "Enemy", EnemyLayer);
        Stats(a, ActionBase.PlayerGroupID.None, GameData.ItemMapID.NULL, life, 1, 1, cost);
        a.m_enemyID = id;
        a.m_MoveSpeed = speed;
        a.m_SearchDist = 3;
        // Only the FlyEnemy type flies. That choice sets its soldier level and its airforce
        // defence.
        a.m_fly = typeof(T) == typeof(FlyEnemy);
        a.m_SoldierLevel = a.m_fly ? ActionBase.SoldierLevelID.Fly : ActionBase.SoldierLevelID.Basic;
        a.m_DefenseType = a.m_fly ? ActionBase.DefenseTypeID.Airforces : ActionBase.DefenseTypeID.LightArmored;
        // Enemies attack light-armoured units and buildings, but search only for buildings.
        a.m_AttackPossible = new ActionBase.AttackPossible { LightArmored = true, Building = true };
        a.m_SearchPossible = new ActionBase.AttackPossible { Building = true };
        // This clears the upgrade costs that Stats set.
        a.m_UpgradeCost = new int[0];
        a.m_BonusItem = bonus;
        a.m_DeathSound = Art.Clip(name + "_death");
        a.m_MeshPrefab = Prefabs.Model(name + "_model", Clips).transform;
        return Engine.Prefab(a.gameObject);
    }

    /// <summary>The meat an enemy drops; a click collects it.</summary>
    static GameObject MeatItem()
    {
        GameObject go = Prefabs.Object("meat_item");
        go.tag = "Item";
        // The meat sits on CharacterLayer, which is in the controller's character ray mask.
        go.layer = CharacterLayer;
        BoxCollider c = go.AddComponent<BoxCollider>();
        c.center = new Vector3(0, 0.25f, 0);
        c.size = new Vector3(0.6f, 0.5f, 0.6f);
        ItemMeat m = go.AddComponent<ItemMeat>();
        // Each meat is worth 20 points and stays for 8 seconds.
        m.m_Point = 20;
        m.m_LiveTime = 8;
        return Engine.Prefab(go);
    }
}
