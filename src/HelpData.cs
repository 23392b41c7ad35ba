/*
 * Draws one page of a help image set, with a page counter and next and previous buttons, for a
 * window that calls OnGUIFunc on each GUI pass with its size, button size and scale. Ini stores
 * the parent object for subclasses to use, since both methods are virtual.
 */
using UnityEngine;

public class HelpData : MonoBehaviour {

    public Texture[] m_HelpImages;

    public int m_Page;

    public int m_MaxPage;

    protected GameObject m_Parent;

    // Use this for initialization
    void Start()
    {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public virtual void Ini(GameObject parent)
    {
        m_Parent = parent;
    }

    public virtual void OnGUIFunc(float wndwidth, float wndheight, float butWidth, float butHeight, float uiscale)
    {
        float uiScale = uiscale;
        // Scale is clamped to at least 0.6, and every page is sized from the first image. For
        // example, a 400-pixel-wide image at scale 0.5 draws 240 pixels wide.
        if (uiScale < 0.6f)
            uiScale = 0.6f;
        float helpWidth = m_HelpImages[0].width * uiScale;
        float helpHeight = m_HelpImages[0].height * uiScale;
        // The page count is recomputed from the array on each call.
        m_MaxPage = m_HelpImages.Length;
        GUI.DrawTexture(new Rect(wndwidth * 0.5f - helpWidth * 0.5f, wndheight * 0.55f - helpHeight * 0.6f, helpWidth, helpHeight), m_HelpImages[m_Page], ScaleMode.ScaleToFit);

            float lineSpace = wndheight - wndheight * 0.1f - butHeight * 1.2f;
            GUI.enabled = true;
            GUI.Label(new Rect(wndwidth * 0.48f, wndheight - wndheight * 0.19f, 100, 50), (m_Page+1) + "/" + m_MaxPage, "NumberText");
            // Disabling next on the last page and previous on the first keeps m_Page between 0 and
            // Length - 1 when it starts there.
            if (m_Page >= m_MaxPage - 1)
                GUI.enabled = false;
            if (GUI.Button(new Rect(wndwidth * 0.5f + butWidth * 0.5f, lineSpace, butWidth, butHeight), string.Empty,"butnext"))
            {
                m_Page++;
            }
            GUI.enabled = true;
            if (m_Page <= 0)
                GUI.enabled = false;
            if (GUI.Button(new Rect(wndwidth * 0.5f - butWidth * 1.5f, lineSpace, butWidth, butHeight), string.Empty,"butprevious"))
            {
                m_Page--;
            }
            GUI.enabled = true;
    }
}
