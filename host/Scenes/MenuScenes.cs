using UnityEngine;

/// <summary>The boot, logo and main menu scenes, as the missing scene data would build them.</summary>
static class MenuScenes
{
    public static void Boot()
    {
        Prefabs.Object("StartGame").AddComponent<StartGame>();
    }

    public static void StartLogo()
    {
        StartLogo logo = Prefabs.Object("StartLogo").AddComponent<StartLogo>();
        logo.m_style = Art.Style("loading");
        logo.m_TitleImage = Art.Tex("logo", 512, 256);
        logo.m_FadeOut = Prefabs.Fade(FadeImage.TYPEID.FadeOut);
    }

    public static void MainMenu(GameHost host)
    {
        Prefabs.MainCamera(new Vector3(0, 1, -10), Vector3.zero);
        GameObject go = Prefabs.Object("MainMenu");
        go.AddComponent<AudioSource>();
        MainMenu menu = go.AddComponent<MainMenu>();
        menu.m_skin = Art.Skin("menuskin", ("Login", 200, 48));
        menu.m_TitlePrefab = Art.Tex("title", 600, 200);
        menu.m_Backgound = Art.Tex("menu_background", 1024, 768);
        menu.m_ButtonPrefabs = new GameObject[] {
            MenuButton("btn_play", 0), MenuButton("btn_help", 1), MenuButton("btn_about", 2), MenuButton("btn_setup", 3) };
        menu.m_FadeImage = Prefabs.Fade(FadeImage.TYPEID.FadeIn);
        menu.m_Music = Art.Clip("menu_music", 30f);
        menu.m_ButtonSound = Art.Clip("button");
        menu.m_HelpWindow = HelpWindow("help", PageData<HelpData>("helpdata", 3));
        menu.m_AboutWindow = HelpWindow("about", PageData<AboutData>("aboutdata", 0));
        menu.m_SetupWindow = SetupWindow();
        // A lite build's scene offers the full version where the full build has the accounts.
        menu.m_FullVersionPrefab = host.Lite ? FullVersionWindow()
            : HelpWindow("login", PageData<LoginData>("logindata", 0), closeButton: false);
    }

    /// <summary>A menu button centred on its place in the column.</summary>
    static GameObject MenuButton(string name, int id)
    {
        GUIButton b = Prefabs.Button<GUIButton>(name, id, 200, 50);
        b.m_CenterAlign = true;
        return b.gameObject;
    }

    /// <summary>The skin of the menu's windows: every style they ask for by name, with a picture where one is measured.</summary>
    static GUISkin WindowSkin() => Art.Skin("windowskin", ("CloseBut", 64, 64), ("butnext", 64, 64), ("butprevious", 64, 64),
        ("but_ok", 64, 64), ("butbonus", 64, 64), ("paihang", 160, 48), ("textfield", 240, 32), ("toggle", 120, 40));

    /// <summary>A HelpWindow prefab that shows the pages of a data prefab.</summary>
    static GameObject HelpWindow(string name, GameObject data, bool closeButton = true)
    {
        HelpWindow wnd = Prefabs.Window<HelpWindow>(name, WindowSkin(), 800, 600);
        wnd.m_HelpUI = Art.Tex(name + "_title", 300, 80);
        wnd.m_HelpDataPrefab = data;
        wnd.m_ShowCloseButton = closeButton;
        return wnd.gameObject;
    }

    /// <summary>A HelpData (or subclass) prefab with its page pictures and the row highlight.</summary>
    static GameObject PageData<T>(string name, int pages) where T : HelpData
    {
        T data = Prefabs.Object(name).AddComponent<T>();
        data.m_HelpImages = Art.Texs(name + "_page", pages, 600, 300);
        if (data is LoginData login) login.m_UIHighlight = Art.Tex("highlight", 235, 28);
        return Engine.Prefab(data.gameObject);
    }

    static GameObject SetupWindow()
    {
        Setup wnd = Prefabs.Window<Setup>("setup", WindowSkin(), 800, 600);
        wnd.m_Title = Art.Tex("setup_title", 300, 80);
        return wnd.gameObject;
    }

    /// <summary>The full-version panel: drawn at scale 1 and placing its buttons by the screen size, so its picture fills the screen.</summary>
    static GameObject FullVersionWindow() => Prefabs.Window<FullVersion>("fullversion", WindowSkin(), 1024, 768).gameObject;
}
