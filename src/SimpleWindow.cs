using UnityEngine;

/// <summary>
/// Draw a GUI Window and control size or fade in/out animation.
/// This is for simple window without many controls.
/// The window stay on screen center and the background fades in while the window slides in.
/// 
/// UnityGUI is used to create the window, so a GUIStyle controls the window look.
/// And you can set background texture for window and background.
/// Background is the from darker to lighter overlay texture.
/// </summary>
[AddComponentMenu("Game/Common/SimpleWindow")]
public class SimpleWindow : MonoBehaviour
{	
	public int m_WindowID = 200;
	public GUIStyle m_GUIWindow;
	public GUISkin m_Skin;
	public Texture m_WindowPic;
	public Texture m_bakIma;
	
	protected bool m_ForceFront = true;
	protected bool m_IsFront;
	protected float m_WndSpeed = 2000.0f;
	protected float m_fadeSpeed = 1.0f;
	protected float m_starty=0;
	protected float m_alpha = 0;
	
	protected float m_POSY = 0.0f;
	protected float m_wndX = 0.0f;
	protected float m_wndY = 0.0f;
	protected float m_UIScale = 1.0f;
	protected float m_wndWidth = 1.0f;
	protected float m_wndHeight = 1.0f;
	
	void Awake()
	{		
		// Starts one unscaled picture height above the rest offset m_POSY and slides down, because
		// m_starty is added to the window's y.
		m_starty = 0 - m_WindowPic.height;
		SetUIScale();
	}
	
    void Update()
    {
    	OnUpdate();
    }
    
    protected virtual void OnUpdate()
	{
    	// Slides at m_WndSpeed pixels per second and clamps at m_POSY. For example, a 400 px
    	// picture at 2000 px/s arrives in 0.2 s.
    	if(m_starty<m_POSY)
    	{
    		m_starty += m_WndSpeed*Time.deltaTime;
    		if(m_starty>m_POSY)
    		{
    			m_starty = m_POSY;
    		}
    	}
    
    	// The backdrop alpha starts at 0, rises by m_fadeSpeed per second and is capped at 0.8, so
    	// the dim layer never goes fully opaque. At speed 1 it takes 0.8 s.
    	m_alpha += m_fadeSpeed*Time.deltaTime;
		if(m_alpha>=0.8f)
		{
			m_alpha = 0.8f;
		}
	}
	
	void OnGUI()
	{
    	OnMyGUI();
	}
	
	protected virtual void SetUIScale()
	{
        // Scale is measured against a 1024 px reference width and is never above 1, so the picture
        // only shrinks. An 800 px wide screen gives 0.78125.
        m_UIScale = Screen.width / 1024.0f;
		
        if (m_UIScale > 1.0f)
        {
            m_UIScale = 1.0f;
        }
	}

	
	protected virtual void SetupGUI()
	{
		// Below 0.5, which means a screen narrower than 512 px, the window covers the whole screen
		// instead of the scaled picture.
		if(m_UIScale<0.5)
		{
			//the UI scale is too small so draw gui in whole screen.
			m_wndWidth = Screen.width;
			m_wndHeight = Screen.height;
		}
		else
		{
			m_wndWidth = m_WindowPic.width*m_UIScale;
			m_wndHeight = m_WindowPic.height*m_UIScale;
		}
	}
	// Draw the window.
	protected virtual void OnMyGUI()
	{
		SetupGUI();
		
		// The backdrop uses m_WindowID and the content uses m_WindowID+1, so no other GUI window
		// may use either ID.
		GUI.Window(m_WindowID,new Rect(0,0,Screen.width,Screen.height),BlackBackWnd,string.Empty,m_GUIWindow);
		
        //calculate the position so it stay middle when full screen.
		m_wndX = Screen.width/2-m_wndWidth/2;
		m_wndY = (Screen.height/2)-m_wndHeight/2+m_starty;
		
		GUI.Window(m_WindowID+1,new Rect(Screen.width/2-m_wndWidth/2,(Screen.height/2)-m_wndHeight/2+m_starty,m_wndWidth,m_wndHeight),
		OnMyWindow,string.Empty,m_GUIWindow);
		
		//if force front is ture, then this window keep forward.
		if(m_ForceFront)
		{
			// The backdrop is raised first and the content second, so the content ends up on top.
			GUI.BringWindowToFront(m_WindowID);
			GUI.BringWindowToFront(m_WindowID+1);
		}
	}

    protected virtual void BlackBackWnd(int id)
    {
        // Draw texture for scale it to full scrren.
        GUI.color = new Color(1.0f, 1.0f, 1.0f, m_alpha);
        if (m_bakIma != null)
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_bakIma, ScaleMode.StretchToFill, true);
    }

	protected virtual void OnMyWindow(int id)
	{
        GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		GUI.DrawTexture(new Rect(0,0,m_wndWidth,m_wndHeight),m_WindowPic,ScaleMode.ScaleToFit);
	}
	
	// Setup this window to background, and not forward.
	public void SetToBackground()
	{
		m_ForceFront = false;
		// Clearing m_ForceFront stops OnMyGUI from raising both windows again on the next frame.
		GUI.BringWindowToBack(m_WindowID);
		GUI.BringWindowToBack(m_WindowID+1);
	}
}
