/*
 * Runs the camp screen through a state machine. Its MAIN state reads clicks each frame, while a
 * row of small GUI buttons is built from prefabs and a hint label shows for the first five
 * seconds. In MAIN, a press on the first button switches to Loading, which spawns a fade object
 * aimed at the WorldMap scene and stops the audio. A click on an unlocked guard switches to PAUSE,
 * which spawns the info window. The static Inst, set in Start, lets other code switch or query the
 * state.
 */
using UnityEngine;

using Webman;


public class CampManager : MonoBehaviour {
	
	static public CampManager Inst;
	
	public GUISkin m_Skin;
	public Texture m_Title;
	
	public StateMachine<CampManager> m_State;
	
	public LayerMask m_RayLayer;
	
	private string m_NextLevelName = "WorldMap";
	
	public GameObject[] m_SmallButtons;
	protected GUIButton[] m_Buttons;
	
	private GameCamera m_Camera;
	
	public GameObject m_FadeIn;
	public GameObject m_InfoWindow;
	
	internal ActorInfoWindow.ActorID m_actorID;
	
	private float m_Timer = 0.4f;
	
	/// <summary>
	/// When false, the next mouse release is spent only on setting it back to true.
	/// </summary>
	private bool m_CanRay = true;
	//Use in tutorial
	private float m_AniX = 5;
	
	
	// Use this for initialization
	void Awake () {
	}
	
	void Start () {
		// The static SetState and IsState go through this field, so they only work after Start has
		// run.
		Inst = this;
		
		m_State = new StateMachine<CampManager>(this);
		
		m_State.SetState(CampManager.MAIN.Instance);
		
		m_Camera = Camera.main.GetComponent<GameCamera>();
		
		
		m_Buttons = new GUIButton[m_SmallButtons.Length];
		
		// The button scale is screen width over 1024, floored at 0.5. m_SmallButtons needs at
		// least one entry, since button 0 is positioned here and polled in UpdateMainControl.
		float scale = Screen.width/1024f;
		
		if(scale < 0.5f) scale = 0.5f;
		
		for(int i=0;i<m_SmallButtons.Length;i++){
			GameObject t_button = (GameObject)Instantiate(m_SmallButtons[i]);
		
			m_Buttons[i] = t_button.GetComponent<GUIButton>();
			m_Buttons[i].Ini();
			m_Buttons[i].SetScale(scale);
		}
		
		m_Buttons[0].SetPosition(new Vector3(0.92f, 0.01f, 1f));
		
	}
	
	// Update is called once per frame
	void Update () {
		m_State.UpdateState();
		// Counts the hint timer down from 5 seconds to exactly 0; OnGUI shows the hint while it is
		// above 0.
		if(m_AniX > 0){
			m_AniX -= Time.deltaTime;
			if(m_AniX < 0) m_AniX = 0;
		}
		
	}
	
	void OnGUI(){
		GUI.skin = m_Skin;
		
		if(m_AniX > 0){
			//点角色或道具查看信息
			string t_text = "点击角色或道具查看信息";
			if(GameData.Language == 1){
				t_text = "Click on a character or weapon to see description";
			}
			
			GUI.Label(new Rect(0, Screen.height*0.45f, Screen.width,Screen.height), t_text, "MidAlignLabel");
			
		}
		
		
		float scale = Screen.width/1024f;
		if(scale > 1) scale = 1;
		else if(scale < 0.5f) scale = 0.5f;
		
		scale -= 0.3f;
		
		GUI.DrawTexture(new Rect(5, 5, m_Title.width, m_Title.height), m_Title);
	}
	
	void UpdateMainControl(){
		
		// A press on button 0 takes priority and skips click handling for that frame.
		if(m_Buttons[0].UpdateState() >= 0){
			m_State.SetState(CampManager.Loading.Inst);
			return;
		}
		
		Vector3 pos = new Vector3();
		
		bool MouseUp = false;
		bool MouseDown = false;
		bool MouseHold = false;
		
		float OffsetX = 0;
		float OffsetY = 0;
		
		OffsetX = Input.GetAxis("Mouse X");
		OffsetY = Input.GetAxis("Mouse Y");
		
		MouseUp = Input.GetMouseButtonUp(0);
		MouseHold = Input.GetMouseButton(0);
		MouseDown = Input.GetMouseButtonDown(0);
		
		pos = Input.mousePosition;
		
		if(MouseUp && !m_CanRay){
			m_CanRay = true;
			return;
		}
		
		// Only a mouse release counts, and a release during a frame in which the mouse moved is
		// treated as a drag and ignored.
		if(!MouseUp){
			return;
		}
		
		//Mouse up and have move
		if(OffsetX != 0 || OffsetY != 0) return;
		
		//Whether clicked on button?
		//Ray
		
		Ray ray = Camera.main.ScreenPointToRay(pos);
		RaycastHit hit;
		
		// The ray reaches 1000 units and only hits layers in m_RayLayer; a miss leaves
		// hit.collider null, so nothing happens.
		Physics.Raycast(ray, out hit, 1000, m_RayLayer);
		
		float x = (int)hit.point.x;
		float y = (int)hit.point.z;
		
		if(hit.collider != null){
			if(hit.collider.tag.CompareTo("Guards") == 0){
				SoliderData m_soldiersDate=hit.collider.GetComponent<SoliderData>();
				// Locked guards are ignored; an unlocked one stores its actor id for the info
				// window and switches to PAUSE.
				if(m_soldiersDate.m_unlock==true){
					m_actorID = m_soldiersDate.m_actorID;
					m_State.SetState(CampManager.PAUSE.Instance);
				}
			}
		}
		
		
		
		return;
	}
	
	public static void SetState(State<CampManager> stateinstance)
	{
		Inst.m_State.SetState(stateinstance);
	}
	public static bool IsState(State<CampManager> stateinstance)
	{
		return Inst.m_State.IsState(stateinstance);
	}
	
	public class MAIN : State<CampManager>{
    static public MAIN Instance = new MAIN();

    public override bool Enter (CampManager t)
    {
        return false;
    }

    public override bool Execute (CampManager t)
    {

        t.UpdateMainControl();

        return true;
    }
	}
	
	public class PAUSE:State<CampManager>{
    static public PAUSE Instance = new PAUSE();

    public override bool Enter (CampManager t)
    {
		// PAUSE's Execute does nothing, so clicks are not read while this state is active.
		Instantiate(t.m_InfoWindow);
			
        return false;
    }

    public override bool Execute (CampManager t)
    {
		return true;
	}

	}
	
	public class Loading:State<CampManager>{
		static public Loading Inst = new Loading();
		
		public override bool Enter (CampManager t)
    	{
        	// The fade object carries the scene name to load. Execute is empty, so no further
        	// input is handled once loading starts.
        	GameObject t_fadeObj = (GameObject)Instantiate(t.m_FadeIn);
			FadeImage fadeImage = t_fadeObj.GetComponent<FadeImage>();
			fadeImage.m_NextLevelName = t.m_NextLevelName;
			
			t.m_Timer = 0.4f;
			
			t.audio.Stop();
        	return false;
    	}

    	public override bool Execute (CampManager t)
    	{
			return true;
		}
		
		public override bool Exit (CampManager t)
		{
			return true;
		}
	}
}
