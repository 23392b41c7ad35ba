/*
 * Shows a help window: it creates its page content from a prefab, draws a centred header image and
 * that content on each GUI pass, and offers a close button that returns to the main menu. Start
 * must run before the first OnMyWindow, because drawing calls into m_HelpData. A one-state machine
 * forwards each frame's Update to OnUpdate.
 */
using UnityEngine;

public class HelpWindow : SimpleWindow
{
	public Texture m_HelpUI;
	
	public StateMachine<HelpWindow> m_state;
	
	public GameObject m_HelpDataPrefab;
	protected HelpData m_HelpData;
	
	public GameObject m_FadeInObj;
	
	private float m_butWidth;
	private float m_butHeight;
	
	public bool m_ShowCloseButton = true;
	
	void Start()
	{
		// The help content lives on its own instantiated object, so closing the window must
		// destroy that object as well.
		m_HelpData = ((GameObject)Instantiate( m_HelpDataPrefab )).GetComponent<HelpData>();
		m_HelpData.Ini( gameObject );
		
		m_state = new StateMachine<HelpWindow>(this);
		m_state.SetState( MAIN.Instance );
	}
	
	
	protected override void SetupGUI()
	{
		base.SetupGUI ();
		
		m_butWidth = (float)GUI.skin.GetStyle("CloseBut").normal.background.width;
		m_butHeight = (float)GUI.skin.GetStyle("CloseBut").normal.background.height;
		// Small UIs shrink the close button to 60% of its skin texture, so a 64x64 background at
		// m_UIScale 0.5 becomes 38.4x38.4.
		if( m_UIScale < 0.6f )
		{
			m_butWidth = m_butWidth*0.6f;
			m_butHeight = m_butHeight*0.6f;
		}		
	}
	
	void Update()
	{
		m_state.UpdateState();
	}
	
	void OnGUI()
	{
		GUI.skin = m_Skin;
		
		OnMyGUI();
	}
	
	protected override void OnMyWindow (int id)
	{
		base.OnMyWindow (id);
		
		
		GUI.DrawTexture( new Rect(m_wndWidth*0.5f - m_HelpUI.width*m_UIScale*0.5f, m_wndHeight*0.03f, m_HelpUI.width*m_UIScale, m_HelpUI.height*m_UIScale), m_HelpUI
		                , ScaleMode.ScaleToFit );
		
		float scale = m_UIScale;
		// Content scale never drops below 0.5, so a UI scale of 0.4 still lays out the help
		// content at 0.5.
		if( scale < 0.5f ) scale = 0.5f;
		float bx = m_butWidth;
		float by = m_butHeight;
		// The close button's top sits 10% of the window height plus 1.2 button heights above the
		// bottom. With a window 600 high and a button 50 high, offz = 600 - 60 - 60 = 480.
		float offz = m_wndHeight - m_wndHeight*0.1f - by*1.2f;
		
		m_HelpData.OnGUIFunc( m_wndWidth, m_wndHeight, m_butWidth, m_butHeight, scale);
		
		if( m_ShowCloseButton==false) return;
		
		if( GUI.Button( new Rect( m_wndWidth*0.9f - bx*1.1f, offz, bx, by), "", "CloseBut" ) )
		{
			Destroy( gameObject );
			MainMenu.Inst.m_state.SetState( MainMenu.MainMenuMain.Inst );
			if( m_HelpData != null )
			{
				Destroy( m_HelpData.gameObject );
			}
		}
	}
	
	public class MAIN : State<HelpWindow>
	{
		public static  MAIN Instance = new MAIN();
		
		public override bool Enter(HelpWindow t)
		{	
			return false;
		}
		
		public override  bool Execute( HelpWindow t)
		{
			t.OnUpdate();
			return true;
		}
		public override bool Exit( HelpWindow t)
		{
			return false;
		}
		
	}
	
}
