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
            Prefabs.Button("btn_play", 0), Prefabs.Button("btn_help", 1),
            Prefabs.Button("btn_about", 2), Prefabs.Button("btn_setup", 3) };
        menu.m_FadeImage = Prefabs.Fade(FadeImage.TYPEID.FadeIn);
        menu.m_Music = Art.Clip("menu_music", 30f);
        menu.m_ButtonSound = Art.Clip("button");
    }
}
