/*
 * Shows a full-screen window, built on SimpleWindow, with a button back to the main menu and a
 * button that opens a new browser window through JavaScript. A one-state machine calls the base
 * OnUpdate each frame. OnGUI sets the skin and hands drawing to OnMyGUI, and OnMyWindow adds the
 * two buttons.
 */
using UnityEngine;

public class FullVersion : SimpleWindow {

	
	public Texture m_Title;
	public StateMachine<FullVersion> m_state;
	
	private float m_butWidth;
	private float m_butHeight;
	// Use this for initialization
	void Start () {
		m_state = new StateMachine<FullVersion>(this);
		m_state.SetState(FullVersion.MAIN.Instance);
	}
	
	/// <summary>
	/// Whatever the screen width, m_UIScale ends at 1.
	/// </summary>
	protected override void  SetUIScale (){
		m_UIScale = Screen.width/1024.0f;
		
		if(m_UIScale > 1) m_UIScale = 1f;
		m_UIScale = 1;
	}
	
	protected override void SetupGUI(){
		base.SetupGUI();
		
		// Sizes come from the CloseBut style and shrink to 60% only when m_UIScale is below 0.6.
		m_butWidth = GUI.skin.GetStyle("CloseBut").normal.background.width;
		m_butHeight = GUI.skin.GetStyle("CloseBut").normal.background.height;
		
		if(m_UIScale < 0.6f){
			m_butWidth *= 0.6f;
			m_butHeight *= 0.6f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		m_state.UpdateState();
	}
	
	void OnGUI(){
		GUI.skin = m_Skin;
		OnMyGUI();
		
	}
	
	protected override void OnMyWindow(int id){
		base.OnMyWindow(id);
		
		float fUIScale = m_UIScale;
		
		if(fUIScale < 0.5f) fUIScale = 0.5f;
		
		float t_height = m_wndHeight*0.3f;
		float t_startY = m_wndHeight*0.1f;
		
		float toggleW = GUI.skin.toggle.normal.background.width;
		float toggleH = GUI.skin.toggle.normal.background.height;
		
		float t_butWidth = m_butWidth;
		float t_butHeight = m_butHeight;
		float t_bottomY = m_wndHeight - m_wndHeight*0.1f - t_butHeight*1.2f;
		
		// The top-right button destroys this window and returns the main menu to its main state,
		// so MainMenu.Inst must exist.
		if(GUI.Button (new Rect (Screen.width - t_butWidth*1f, 5,  t_butWidth, t_butHeight),"", "butbonus")){
			Destroy(gameObject);
			MainMenu.Inst.m_state.SetState(MainMenu.MainMenuMain.Inst);
		}
		
		t_butWidth = GUI.skin.GetStyle("paihang").normal.background.width;
		t_butHeight = GUI.skin.GetStyle("paihang").normal.background.height;
		
		if(GUI.Button (new Rect (15, Screen.height - t_butHeight*1.2f,  t_butWidth, t_butHeight),"", "paihang")){
			
			string t_openLink= "window.open('http://www.youtube.example/watch?v=trailer','newwindow','height=600, width=800')";
			
			// Runs the string as JavaScript in the web page hosting the player.
			Application.ExternalEval(t_openLink);
		}
	}
	
	public class MAIN:State<FullVersion>{
    	
		static public MAIN Instance = new MAIN();
		
		public override bool Enter (FullVersion t)
    	{
        	return false;
		}
		
		public override bool Execute (FullVersion t)
		{
			// Each frame, the single state hands the update to SimpleWindow's OnUpdate.
			t.OnUpdate();
        	return true;
    	}
		
		public override bool Exit (FullVersion t)
    	{
        	return false;
    	}
		
	}
}
