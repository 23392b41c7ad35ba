/*
 * Draws a full-screen image whose opacity fades out, fades in, or rises then falls, inside a GUI
 * window raised to the front once. When a next-level name is set, it also waits briefly, loads
 * that level as soon as it has streamed, and shows the streaming percentage beside an optional
 * centred logo.
 */
using UnityEngine;

[AddComponentMenu("Game/Common/FadeImage") ] 
public class FadeImage : MonoBehaviour 
{
	public enum TYPEID
	{
		FadeOut,
		FadeIn,
		RepeatOnce,
	}
	public TYPEID m_typeid;
	public float m_fadeSpeed = 0.5f;
	private float m_alpha = 1.0f;
	
	public int m_WndID = 1000;
	public Texture m_ShowImage;
	public GUIStyle m_wndSkin;
	private bool m_front;
	
	public Texture m_Logo;
	public bool m_ShowLogo;

	/// <summary>
	/// Empty means no level follows; Update and ScreenFunc then skip loading and progress.
	/// </summary>
	internal string m_NextLevelName=string.Empty;
	/// <summary>
	/// Delay in seconds before the first load attempt.
	/// </summary>
	private float m_timer =0.5f;
	private float m_loadPercent;
	public GUIStyle m_style;
	
	
	void Start()
	{
		switch(m_typeid)
		{
		case TYPEID.FadeOut:
			m_alpha = 1.0f;	
			break;
		case TYPEID.FadeIn:
			m_alpha = 0.0f;			
			break;
		case TYPEID.RepeatOnce:
			m_alpha = 0.0f;	
			break;
		}
	}
	
	void Update () 
	{
		switch(m_typeid)
		{
		case TYPEID.FadeOut:
			m_alpha-=m_fadeSpeed*Time.deltaTime;
			if(m_alpha<=0)
			{
				m_alpha = 0;
			}
			break;
		case TYPEID.FadeIn:
			m_alpha += m_fadeSpeed*Time.deltaTime;
			if(m_alpha>=1)
			{
				m_alpha = 1;				
			}
			break;
		case TYPEID.RepeatOnce:
			m_alpha += m_fadeSpeed*Time.deltaTime;
			if(m_alpha>=1)
			{
				m_alpha = 1;
				// Reaching full opacity switches to FadeOut, so the following frames fade the
				// image away again.
				m_typeid = TYPEID.FadeOut;
			}
			break;
		}
		
		if(m_NextLevelName.Length==0){return;}
		
		if(m_timer>0)
		{
			m_timer-=Time.deltaTime;
		}
		// Checked again after decrementing so loading can start on the frame the delay runs out.
		if(m_timer>0)
		{
			return;
		}
		
		
		bool bLoadLevel = Application.CanStreamedLevelBeLoaded(m_NextLevelName);

		if(bLoadLevel)
		{
		   Application.LoadLevel(m_NextLevelName);
		}
	}
	
	void OnGUI()
	{
		GUI.Window(m_WndID,new Rect(0,0,Screen.width,Screen.height),new GUI.WindowFunction(ScreenFunc),string.Empty,m_wndSkin);	
		if(m_front==false)
		{
			GUI.BringWindowToFront(m_WndID);
			m_front = true;
		}		
	}
	
	protected virtual void ScreenFunc(int id)
	{
		if(m_NextLevelName.Length!=0)
		{
			m_loadPercent = (int)(Application.GetStreamProgressForLevel(m_NextLevelName)*100f);
		}
		
		GUI.color = new Color(1,1,1,m_alpha);
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),m_ShowImage,ScaleMode.StretchToFill,true);
		
		if(m_ShowLogo && m_Logo!=null)
		{
			// The logo and percentage appear only once the image is nearly opaque.
			if(m_alpha>=0.9f)
			{
				GUI.DrawTexture(new Rect(Screen.width*0.5f-m_Logo.width*0.5f,
				                         Screen.height*0.5f-m_Logo.height*0.5f,
				                         m_Logo.width,m_Logo.height),m_Logo,ScaleMode.ScaleToFit);
				
				GUI.Label(new Rect(Screen.width*0.475f,Screen.height*0.55f,200,100),((int)m_loadPercent).ToString()+"%",m_style);
			}
		}
	}
}
