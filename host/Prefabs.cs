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
    public static GameObject Button(string name, int id, int w = 200, int h = 50)
    {
        GameObject go = Object(name);
        go.AddComponent<GUITexture>();
        GUIButton b = go.AddComponent<GUIButton>();
        b.m_ID = id;
        b.m_ButtonSkin = new Texture[] { Art.Tex(name + "_normal", w, h), Art.Tex(name + "_focus", w, h), Art.Tex(name + "_activ", w, h), Art.Tex(name + "_disable", w, h) };
        return Engine.Prefab(go);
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
}
