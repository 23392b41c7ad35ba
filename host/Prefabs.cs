using UnityEngine;

/// <summary>One helper per kind of object or prefab that the missing scenes held.</summary>
static class Prefabs
{
    public static GameObject Object(string name, Vector3 position = default)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        return go;
    }

    /// <summary>The main camera, tagged MainCamera, at a position and rotation.</summary>
    public static Camera MainCamera(Vector3 position, Vector3 euler)
    {
        GameObject go = Object("Main Camera", position);
        go.tag = "MainCamera";
        go.transform.eulerAngles = euler;
        return go.AddComponent<Camera>();
    }

    /// <summary>A GUITexture button prefab with its four state textures.</summary>
    public static GameObject Button(string name, int id, int w = 200, int h = 50) => Button<GUIButton>(name, id, w, h).gameObject;

    /// <summary>A button prefab of a GUIButton kind (GUIButtonItem, GUIShopItem...); returns its button.</summary>
    public static T Button<T>(string name, int id, int w, int h) where T : GUIButton
    {
        GameObject go = Object(name);
        go.AddComponent<GUITexture>();
        T b = go.AddComponent<T>();
        b.m_ID = id;
        b.m_ButtonSkin = new Texture[] { Art.Tex(name + "_normal", w, h), Art.Tex(name + "_focus", w, h), Art.Tex(name + "_activ", w, h), Art.Tex(name + "_disable", w, h) };
        Engine.Prefab(go);
        return b;
    }

    /// <summary>A full-screen fade window prefab; a scene loads through it when it has a next level.</summary>
    public static GameObject Fade(FadeImage.TYPEID type)
    {
        GameObject go = Object("FadeImage");
        FadeImage f = go.AddComponent<FadeImage>();
        f.m_typeid = type;
        f.m_ShowImage = Art.Tex("fade_black", 16, 16);
        f.m_wndSkin = Art.Style("fadewindow");
        f.m_style = Art.Style("fadepercent");
        f.m_Logo = Art.Tex("loading_logo", 256, 128);
        f.m_ShowLogo = type == FadeImage.TYPEID.FadeIn;
        return Engine.Prefab(go);
    }

    /// <summary>A window prefab of a SimpleWindow kind: its skin, the window style, its picture NAME_window and a dim backdrop.</summary>
    public static T Window<T>(string name, GUISkin skin, int w, int h, string backdrop = "window_back") where T : SimpleWindow
    {
        T wnd = Object(name).AddComponent<T>();
        wnd.m_Skin = skin;
        wnd.m_GUIWindow = Art.Style("window");
        wnd.m_WindowPic = Art.Tex(name + "_window", w, h);
        wnd.m_bakIma = Art.Tex(backdrop, 16, 16);
        Engine.Prefab(wnd.gameObject);
        return wnd;
    }

    /// <summary>A GUIText prefab (level texts, shop prices).</summary>
    public static GameObject Text2D(string name)
    {
        GameObject go = Object(name);
        go.AddComponent<GUIText>();
        return Engine.Prefab(go);
    }

    /// <summary>A model prefab: a mesh renderer, and an animation with the given looping clips.</summary>
    public static GameObject Model(string name, params string[] clips)
    {
        GameObject go = Object(name);
        go.AddComponent<MeshRenderer>();
        if (clips.Length > 0)
        {
            Animation a = go.AddComponent<Animation>();
            foreach (string c in clips) a.AddClip(c, 1f, true);
        }
        return Engine.Prefab(go);
    }

    /// <summary>A GNumber prefab with the digit textures 0-9, '-' and '/'.</summary>
    public static GameObject Number()
    {
        GameObject go = Object("GNumber");
        GNumber n = go.AddComponent<GNumber>();
        n.m_numTexs = Art.Texs("num", 12, 24, 32);
        return Engine.Prefab(go);
    }

    static readonly int[] UnitCosts = { 50, 60, 80, 70, 100, 150, 30, 30, 40, 20, 60, 20, 40, 80, 100 };

    /// <summary>
    /// The player's controller prefab with its 15 unit buttons (in ItemMapID order), toolbar, item
    /// library, counters and system buttons; shared by the world map (Edit) and the battle scenes
    /// (Battle). units[i], when given, is the prefab the button for ItemMapID i creates. Battle-only
    /// fields (placement arrows, meat hint, ray layers, play modes) are for the battle scene to set
    /// on the returned prefab's PlayerController.
    /// </summary>
    public static GameObject PlayerController(global::PlayerController.StateID state, GameObject[] units = null)
    {
        GameObject go = Object("PlayerController");
        PlayerController pc = go.AddComponent<PlayerController>();
        pc.m_State = state;
        pc.m_skin = Art.Skin("playerskin");
        pc.m_ItemLibImage = Art.Tex("itemlib", 700, 420);
        pc.m_Icons = new Texture[] { Art.Tex("icon_life", 48, 48), Art.Tex("icon_hiscore", 48, 48),
            Art.Tex("icon_wave", 48, 48), Art.Tex("icon_meat", 48, 48), Art.Tex("icon_x2", 64, 32) };
        pc.m_ToolbarImageObj = Art.Tex("toolbar", 120, 620);
        pc.m_ItemBoxEmptyPrefab = Art.Tex("slot_empty", 80, 60);
        pc.m_ItemLibBackgroundLock = Art.Tex("slot_locked", 80, 60);
        pc.m_NumberObject = Number();
        pc.m_ButtonPrefabs = new GameObject[GameData.GuardItemCount];
        for (int i = 0; i < pc.m_ButtonPrefabs.Length; ++i)
        {
            GameData.ItemMapID id = (GameData.ItemMapID)i;
            GUIButtonItem item = Button<GUIButtonItem>("unit_" + id, i, 80, 60);
            item.m_ItemID = id;
            item.m_Cost = UnitCosts[i];
            item.m_NumberObj = pc.m_NumberObject;
            item.m_Creationtype = i <= 5 ? global::PlayerController.CreationTYPEID.Guard
                : i <= 8 ? global::PlayerController.CreationTYPEID.Animal : global::PlayerController.CreationTYPEID.Attack;
            item.m_CanFreeze = true;
            item.m_FreezeTime = 5f;
            item.m_TimerSkinPrefab = Art.Tex("freeze", 80, 60);
            item.m_GuardPrefab = units?[i];
            // A unit is worth what its button costs (the sale refund starts from it).
            if (units?[i].GetComponent<ActionBase>() is ActionBase unit) unit.m_Cost = item.m_Cost;
            pc.m_ButtonPrefabs[i] = item.gameObject;
        }
        pc.m_FlashButtonObjs = new GameObject[] { Button("btn_sale", 0, 64, 64), Button("btn_upgrade", 1, 64, 64) };
        pc.m_ScreenButtonObjs = new GameObject[] { Button("btn_pause", 0, 64, 48), Button("btn_speed", 1, 64, 48), Button("btn_camera", 2, 64, 48) };
        pc.m_SmallGameButtonPrefabs = new GameObject[] { Button("btn_smallgame", 0, 64, 64) };
        pc.m_SmallGameTexturePrefab = Art.Tex("smallgame_marker", 32, 32);
        pc.m_ShowLightPrefab = Model("showlight").transform;
        return Engine.Prefab(go);
    }
}
