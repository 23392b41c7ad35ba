/*
 * Registers builders for the world map, shop and two camp scenes in Engine.Scenes. Each builder
 * creates its scene's objects and fills their components' fields with textures, skins, clips and
 * prefabs. The world map lays out 32 level marks on a turned grid, bounds the camera and wires up
 * its windows and music. The shop makes one item button per entry of its cost table, and both
 * camps share one builder that places a unit spot per key level. Marks and unit spots are put on
 * their own layers, and the map and camp components get the matching layer masks.
 */
using UnityEngine;

/// <summary>The world map, shop and camp scenes, as the missing scene data would build them.</summary>
static class MapScenes
{
    /// <summary>
    /// These are layer numbers, not masks: the components below get 1 &lt;&lt; 8 = 256 and 1
    /// &lt;&lt; 9 = 512.
    /// </summary>
    const int ButtonLayer = 8, RayLayer = 9;

    public static void Register(GameHost host)
    {
        // Each entry is a delegate that runs when the scene is built; nothing is created here.
        Engine.Scenes["WorldMap"] = BuildWorldMap;
        Engine.Scenes["Shop"] = BuildShop;
        // Key level (unlock level that shows the unit) per ActorID, from the camp's first actor on.
        Engine.Scenes["SoldierCamp"] = () => BuildCamp("soldiercamp", ActorInfoWindow.ActorID.Melee,
            new[] { 0, 0, 1, 24, 8, 16, 2, 17, 10, 9, 25, 19, 21, 5, 3, 32 });
        // The array's length sets how many spots a camp gets: 16 for soldiers and 20 for monsters,
        // with ActorIDs counted up from the given first one.
        Engine.Scenes["MonsterCamp"] = () => BuildCamp("monstercamp", ActorInfoWindow.ActorID.Monster1_1,
            new[] { 0, 0, 1, 4, 6, 2, 3, 5, 7, 16, 8, 11, 15, 17, 20, 22, 24, 26, 28, 30 });
    }

    static void BuildWorldMap()
    {
        GameCamera cam = Prefabs.MainCamera(Vector3.zero, Vector3.zero).gameObject.AddComponent<GameCamera>();
        cam.m_LimitCamera = true;
        // Each limit object is placed by one coordinate only: left and right by Z (16 and -8),
        // bottom and top by X (-16 and 4).
        cam.m_LimitsLeft = Prefabs.Object("LimitsLeft", new Vector3(0, 0, 16)).transform;
        cam.m_LimitsRight = Prefabs.Object("LimitsRight", new Vector3(0, 0, -8)).transform;
        cam.m_LimitsBottom = Prefabs.Object("LimitsBottom", new Vector3(-16, 0, 0)).transform;
        cam.m_LimitsTop = Prefabs.Object("LimitsTop", new Vector3(4, 0, 0)).transform;
        CameraPoint point = Prefabs.Object("CameraPoint").AddComponent<CameraPoint>();
        point.m_BigMapMode = true;
        // CameraPoint1 (followed on narrow screens) rides on CameraPoint, so that whichever one the
        // camera follows, the last of the two to save on leaving holds the map position.
        GameObject point1 = Prefabs.Object("CameraPoint1");
        point1.transform.parent = point.transform;
        point1.AddComponent<CameraPoint1>().m_BigMapMode = true;

        // 32 marks in rows of four across the view, rows going up the screen (away from the camera).
        GameObject[] models = { Prefabs.Model("mark_normal"), Prefabs.Model("mark_highlight"), Prefabs.Model("mark_activate") };
        GameObject[] stars = { Prefabs.Model("star_full"), Prefabs.Model("star_empty") };
        // right and up are unit vectors at right angles (0.819² + 0.574² ≈ 1), so they turn the
        // mark grid about 35 degrees on the XZ plane.
        Vector3 right = new Vector3(0.819f, 0, -0.574f), up = new Vector3(0.574f, 0, 0.819f);
        for (int n = 1; n <= 32; ++n)
        {
            // The column is (n-1)%4 and the row is (n-1)/4, spaced 2.6 apart and shifted by -4 and
            // -3. Mark 1 sits 4 right and 3 down from (-11,0,-2), and mark 32 (column 3, row 7)
            // sits 3.8 right and 15.2 up.
            Vector3 pos = new Vector3(-11, 0, -2) + right * ((n - 1) % 4 * 2.6f - 4f) + up * ((n - 1) / 4 * 2.6f - 3f);
            GameObject go = Prefabs.Object("LevelMark" + n, pos);
            go.layer = ButtonLayer;
            go.AddComponent<MeshRenderer>();
            // The flat 1.6 x 0.4 x 1.6 collider gives each mark its hit volume on ButtonLayer.
            go.AddComponent<BoxCollider>().size = new Vector3(1.6f, 0.4f, 1.6f);
            GUILevelMark3D mark = go.AddComponent<GUILevelMark3D>();
            // m_ID runs from 1 to 32, the same number used in the object name and the smallmap
            // texture name.
            mark.m_ID = n;
            mark.m_ModelPrefabs = models;
            mark.m_StarTextures = stars;
            mark.m_EnemyType = Art.Texs("enemytype", 3, 32, 32);
            mark.m_SmallMap = Art.Tex("smallmap" + n, 128, 96);
            // Meat grows by 10 per level: 160 for mark 1 and 470 for mark 32.
            mark.m_Meat = 150 + 10 * n;
        }

        GameObject mapObj = Prefabs.Object("WorldMap");
        WorldMap map = mapObj.AddComponent<WorldMap>();
        map.m_skin = Art.Skin("mapskin");
        // This mask selects layer 8, the layer every LevelMark object was set to above.
        map.m_ButtonLayer = 1 << ButtonLayer;
        map.m_FadeOutImage = Prefabs.Fade(FadeImage.TYPEID.FadeOut);
        map.m_FadeImage = Prefabs.Fade(FadeImage.TYPEID.FadeIn);
        map.m_MapToolBar = Art.Tex("map_toolbar", 560, 150);
        map.m_TextPrefab = Prefabs.Text2D("LevelText");
        map.m_Icons = new Texture[] { Art.Tex("icon_score", 64, 64), Art.Tex("icon_gold", 64, 64) };
        map.m_Levels = Art.Texs("level_preview", 32, 160, 100);
        map.m_PlayerController = Prefabs.PlayerController(PlayerController.StateID.Edit);
        map.m_MenuButtonPrefabs = new[] { Prefabs.Button("btn_shop", 0, 80, 50), Prefabs.Button("btn_soldiercamp", 1, 80, 50),
            Prefabs.Button("btn_monstercamp", 2, 80, 50), Prefabs.Button("btn_achievements", 3, 80, 50), Prefabs.Button("btn_back", 4, 80, 50) };
        map.m_ConfirmButtons = new[] { Prefabs.Button("btn_cancel", 0, 90, 50), Prefabs.Button("btn_start", 1, 90, 50) };

        GameObject music = Prefabs.Object("SoundPlayer");
        music.AddComponent<AudioSource>();
        SoundPlayer player = music.AddComponent<SoundPlayer>();
        player.m_clip = Art.Clip("map_music", 60f);
        player.m_IsLoop = true;
        player.m_LiveTime = 0;
        // The SoundPlayer is built as a scene object and then passed to Engine.Prefab, so the map
        // holds the prefab Engine.Prefab returns.
        map.m_SoundPlayerPrefab = Engine.Prefab(music);

        GameObject data = Prefabs.Object("AchiveData");
        data.AddComponent<AchiveData>();
        // The achievements window reuses HelpWindow with an AchiveData prefab as its page data and
        // no close button.
        HelpWindow achievements = Prefabs.Window<HelpWindow>("achievements", WindowSkin("achievements"), 700, 560);
        achievements.m_HelpUI = Art.Tex("achievements_title", 300, 60);
        achievements.m_HelpDataPrefab = Engine.Prefab(data);
        achievements.m_ShowCloseButton = false;
        map.m_AchievmentWindow = achievements.gameObject;
    }

    static void BuildShop()
    {
        Prefabs.MainCamera(new Vector3(0, 1, -10), Vector3.zero);
        GameObject go = Prefabs.Object("Shop");
        go.AddComponent<AudioSource>();
        Shop shop = go.AddComponent<Shop>();
        shop.m_ShopImage = Art.Tex("shop_background", 960, 620);
        shop.m_GoldTexture = Art.Tex("icon_gold", 64, 64);
        shop.m_FadeImage = Prefabs.Fade(FadeImage.TYPEID.FadeIn);
        shop.TextPrefab = Prefabs.Text2D("ShopText");
        shop.m_Skin = Art.Skin("shopskin");
        shop.m_Purchase = Art.Clip("purchase");
        // Costs in ShopItemID order: level-2 and level-3 weapons, the dancer's drum, three pet
        // skills, three item boxes.
        int[] costs = { 100, 200, 100, 200, 100, 200, 100, 200, 150, 300, 150, 120, 120, 120, 100, 200, 300 };
        // One price text prefab and one sold-out texture are shared by every item.
        GameObject price = Prefabs.Text2D("Price");
        Texture soldOut = Art.Tex("soldout", 80, 80);
        // The cost table's length (17) sets the number of items; index i serves as both the
        // ShopItemID and the button id.
        shop.m_ItemPrefabs = new GameObject[costs.Length];
        for (int i = 0; i < costs.Length; ++i)
        {
            // The button name comes from the enum value's name, for example "shop_" plus the name
            // of ShopItemID 0.
            GUIShopItem item = Prefabs.Button<GUIShopItem>("shop_" + (GameData.ShopItemID)i, i, 80, 80);
            item.m_ItemID = (GameData.ShopItemID)i;
            item.m_cost = costs[i];
            item.m_NumberPrefab = price;
            item.m_SoldOutImage = soldOut;
            shop.m_ItemPrefabs[i] = item.gameObject;
        }
        shop.m_ShopButtons = new[] { Prefabs.Button("btn_buy", 1, 120, 50), Prefabs.Button("btn_leave", 4, 80, 50) };
    }

    static void BuildCamp(string name, ActorInfoWindow.ActorID first, int[] keyLevels)
    {
        Prefabs.MainCamera(new Vector3(0, 6, -12), new Vector3(20, 0, 0));
        GameObject go = Prefabs.Object("CampManager");
        go.AddComponent<AudioSource>();
        CampManager camp = go.AddComponent<CampManager>();
        camp.m_Skin = Art.Skin(name + "skin");
        camp.m_Title = Art.Tex(name + "_title", 300, 60);
        // This mask (512) matches layer 9, which each unit spot below is set to.
        camp.m_RayLayer = 1 << RayLayer;
        camp.m_SmallButtons = new[] { Prefabs.Button("btn_exit", 0, 80, 50) };
        camp.m_FadeIn = Prefabs.Fade(FadeImage.TYPEID.FadeIn);
        ActorInfoWindow info = Prefabs.Window<ActorInfoWindow>("actorinfo", WindowSkin("actorinfo"), 700, 560);
        info.m_Title = Art.Tex("actorinfo_title", 300, 60);
        camp.m_InfoWindow = info.gameObject;

        // Unit spots in rows of eight, each showing its unit once its key level is reached.
        for (int i = 0; i < keyLevels.Length; ++i)
        {
            // Enum arithmetic: spot i gets the ActorID i places after first, so each keyLevels
            // array must follow ActorID order.
            ActorInfoWindow.ActorID id = first + i;
            // Spots go eight to a row, 2 apart in X starting at -7, with rows 2.5 apart in Z. For
            // example, spot 9 lands at (-5, 0, 2.5).
            GameObject spot = Prefabs.Object(id.ToString(), new Vector3(-7 + i % 8 * 2f, 0, i / 8 * 2.5f));
            spot.tag = "Guards";
            spot.layer = RayLayer;
            BoxCollider box = spot.AddComponent<BoxCollider>();
            // The collider's centre is raised by 1 so that its height of 2 spans y 0 to 2 above
            // the spot, 1.2 wide in X and Z.
            box.center = new Vector3(0, 1, 0);
            box.size = new Vector3(1.2f, 2, 1.2f);
            SoliderData unit = spot.AddComponent<SoliderData>();
            unit.m_mesh = Prefabs.Model("model_" + id, "idle1");
            // The key level at the same index as the spot is used; the first two entries of both
            // arrays are 0.
            unit.m_KeyLevel = keyLevels[i];
            unit.m_actorID = id;
        }
    }

    /// <summary>The skin of a map window, with the styles its close buttons read.</summary>
    static GUISkin WindowSkin(string name) => Art.Skin(name + "skin", ("CloseBut", 100, 40), ("butbonus", 100, 40), ("textfield", 200, 30));
}
