using UnityEngine;

/// <summary>
/// Blank placeholder art and sound: a texture is only a name and a size, a skin's styles are the
/// names the scripts ask for, a clip is a name and a length.
/// </summary>
static class Art
{
    public static Texture2D Tex(string name, int w = 64, int h = 64) => new Texture2D(w, h) { name = name };

    public static Texture2D[] Texs(string name, int count, int w = 64, int h = 64)
    {
        Texture2D[] t = new Texture2D[count];
        for (int i = 0; i < count; ++i) t[i] = Tex(name + i, w, h);
        return t;
    }

    public static AudioClip Clip(string name, float length = 1f) => new AudioClip(name, length);

    /// <summary>A skin whose named styles get a placeholder background of the given size.</summary>
    public static GUISkin Skin(string name, params (string style, int w, int h)[] backgrounds)
    {
        GUISkin skin = new GUISkin { name = name };
        foreach (var b in backgrounds) skin.GetStyle(b.style).normal.background = Tex(b.style, b.w, b.h);
        return skin;
    }

    public static GUIStyle Style(string name, int w = 0, int h = 0)
    {
        GUIStyle s = new GUIStyle { name = name };
        if (w > 0) s.normal.background = Tex(name, w, h);
        return s;
    }
}
