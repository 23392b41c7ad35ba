/*
 * Draws a level-selection list inside a host help window and moves from choosing a level to
 * loading it through a two-state machine. Start creates the machine in MAIN and fills the row
 * labels. Update advances the current state each frame, and OnGUIFunc, given the host window's
 * sizes, draws only while the state is MAIN. Pressing next builds the scene name from the chosen
 * row, sends the host window to the background and switches to Loading. Loading spawns the fade
 * image and loads the scene once 0.4 seconds have run out.
 */
using UnityEngine;

public class ArcadeData : HelpData
{
	public GameObject m_FadeImage;
	public Texture m_UIHighlight;
	/// <summary>
	/// Created in Start; OnGUIFunc does nothing while it is still null.
	/// </summary>
	protected StateMachine<ArcadeData> m_loginstate;
	
	/// <summary>
	/// Zero-based index of the highlighted row. It starts at 0, so the first level is selected
	/// until another row is clicked.
	/// </summary>
	private int m_SelectID;
	
	string[] m_ClevelName;
	/// <summary>
	/// Countdown in seconds used by Loading; it is set to 0.4 on entry.
	/// </summary>
	float m_Timer;

	private Vector2 m_scroll;

	/// <summary>
	/// Row count. m_ClevelName is sized from it, and the scroll content height depends on it.
	/// </summary>
	private int MAX_CLEVEL = 8;
	/// <summary>
	/// Scene-name prefix; the next button appends the one-based level number, so row index 2 yields
	/// CP_3.
	/// </summary>
	private string m_NextLevelName = "CP_";
	
	// Use this for initialization
	void Start () {
		m_loginstate = new StateMachine<ArcadeData>(this);
		m_loginstate.SetState(MAIN.Instance);
		m_ClevelName = new string[MAX_CLEVEL];
		m_ClevelName[0] = "绝地战士-";
		m_ClevelName[1] = "绝地战士-";
		m_ClevelName[2] = "绝地战士-";
		m_ClevelName[3] = "绝地战士-";
		m_ClevelName[4] = "绝地战士-";
		m_ClevelName[5] = "绝地战士-";
		m_ClevelName[6] = "绝地战士-";
		m_ClevelName[6] = "绝地战士-";
		m_ClevelName[7] = "星球大战-";
	}

	void Update()
	{
		m_loginstate.UpdateState();
	}
	
	public override void OnGUIFunc(float wndwidth, float wndheight, float butWidth, float butHeight, float uiscale)
	{
		if (m_loginstate == null)
			return;

		float buttonPlayNextPosY = wndheight - (float)wndheight * 0.1f - butHeight * 1.2f;
		float texw = GUI.skin.textField.normal.background.width;
		float texh = GUI.skin.textField.normal.background.height;
		float levelXPos = wndwidth * 0.1f;
		// The first row's top scales with screen width against a 1024-pixel reference; a 2048-wide
		// screen gives 120.
		float levelYPos = 60 * ((float)Screen.width / 1024.0f);
		float levelDist = 28;

		GUIStyle listStyle = GUI.skin.GetStyle("list");

		if (m_loginstate.IsState(MAIN.Instance))
		{
			//Toggle clevel
			if (GameData.UserCount >= 15)
				GUI.enabled = false;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.color = new Color(1, 1, 0);
			GUI.Label( new Rect(0,wndheight * 0.17f,wndwidth,50),"请选择关卡");
			GUI.color = Color.white;
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			
			int count = 15;
			GUI.enabled = true;
			Rect scrollViewRect = new Rect (10, wndheight * 0.25f, wndwidth * 0.9f, wndheight * 0.45f);
			// The content ends below the last row: one levelDist per level, e.g. 8 × 28 = 224, from the
			// first row's levelYPos, so the scroll bar appears only when that exceeds the visible
			// height of wndheight × 0.45.
			Rect scrollViewPosition = new Rect (10, wndheight * 0.1f, wndwidth * 0.72f, levelYPos - wndheight * 0.1f + MAX_CLEVEL * levelDist);
			m_scroll = GUI.BeginScrollView (scrollViewRect, m_scroll, scrollViewPosition);
			for (int i = 0; i < MAX_CLEVEL; i++)
			{
				GUI.color = new Color(1, 1, 0.5f);
				GUI.skin.label.alignment = TextAnchor.MiddleLeft;
				GUI.Label (new Rect (levelXPos, levelYPos, 100, levelDist), (i + 1).ToString () + ".");
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				GUI.color = Color.white;
				GUI.color = new Color(1,1,0.5f);
				// Clicking a row only records its index; nothing loads until the next button is
				// pressed.
				if (GUI.Button (new Rect (levelXPos + 30, levelYPos, 235, levelDist), m_ClevelName [i], "list"))
					m_SelectID = i;
				GUI.color = Color.white;

				// The highlight is drawn after the button so it overlays the selected row.
				if (m_SelectID == i)
					GUI.DrawTexture (new Rect (levelXPos + 30, levelYPos, 235, levelDist), m_UIHighlight);

				GUI.color = new Color (1.0f, 0, 0);

				GUI.color = Color.white;
				levelYPos += levelDist;
			}
			GUI.EndScrollView();

			if (GUI.Button(new Rect(wndwidth * 0.5f - butWidth * 0.5f, buttonPlayNextPosY, butWidth, butHeight), string.Empty, "butnext"))
			{
				// Rows are zero-based but scene names are one-based.
				int levelnumber = m_SelectID + 1;
				m_NextLevelName += levelnumber.ToString();
				m_Parent.GetComponent<HelpWindow>().SetToBackground();
				// Once the state is Loading, OnGUIFunc draws nothing, so the list is gone while
				// the fade runs.
				m_loginstate.SetState(Loading.Inst);
			}
			if (GUI.Button(new Rect(wndwidth * 0.9f - butWidth * 1.1f, buttonPlayNextPosY, butWidth, butHeight), string.Empty, "CloseBut"))
			{
				GameObject.Destroy(m_Parent);
				MainMenu.Inst.m_state.SetState(MainMenu.MainMenuMain.Inst);
			}
		}
	}
	
	
	public class MAIN : State<ArcadeData>
	{
		public static MAIN Instance = new MAIN();
		
		public override bool Enter (ArcadeData t)
		{
			return false;
		}
		
		public override bool Execute (ArcadeData t)
		{
			return true;
		}
		
		public override bool Exit (ArcadeData t)
		{
			return false;
		}
	};
	
	public class Loading : State<ArcadeData>
	{
		public static Loading Inst = new Loading();
		
		public override bool Enter (ArcadeData t)
		{
			// Spawns the fade overlay and starts the 0.4-second countdown that Execute decrements.
			GameObject.Instantiate(t.m_FadeImage);
			t.m_Timer = 0.4f;
			return false;
		}
		
		public override bool Execute (ArcadeData t)
		{
			// Counting down with Time.deltaTime keeps the delay independent of frame rate; at 60
			// fps about 25 frames pass before the timer goes negative.
			if (t.m_Timer > 0)
				t.m_Timer -= Time.deltaTime;
			
			if (t.m_Timer < 0)
			{
				Core.LoadLevel(t.m_NextLevelName);
			}
			return true;
		}
		
		public override bool Exit (ArcadeData t)
		{
			return true;
		}
	};
	
}
