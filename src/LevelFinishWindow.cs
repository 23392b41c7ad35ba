/*
 * Shows the end-of-level results window: condition, score, shells, award text and a one-to-three
 * star rating, with buttons to return to the main menu, replay or go on. Start reads the player's
 * health, score and penalty points, picks the damage text and star level, and, outside arcade
 * mode, writes progress, trophy counters and scores to GameData, saves, and submits totals to
 * Kongregate. Update counts the score down into shells and reveals stars one at a time. OnMyWindow
 * draws the current counters each GUI pass. A button stores the scene name in m_NextLevel before
 * switching to the LOADING state, which reads it.
 */
using UnityEngine;

/// <summary>
/// level finish window.
/// </summary>
[AddComponentMenu("Game/GUI/Window/LevelFinishWindow")]
public class LevelFinishWindow : SimpleWindow 
{
	public Texture m_UIApprove = null;
	
	private string m_NextLevel = string.Empty;
	
	private string txt = string.Empty;
	
	private float m_butWidth = 0;
	private float m_butHeight = 0;
	
	/// <summary>
	/// Health divided by max health, so 1 means untouched; it selects both the condition text and
	/// the deduction used for the star level.
	/// </summary>
	private float m_damageState = 0;
	private string m_damageText = string.Empty;
	
	/// <summary>
	/// Star count earned, from 1 to 3, fixed in Start; the stars drawn step up to it.
	/// </summary>
	private int m_StarLevel = 3;
	/// <summary>
	/// Delay before the first star appears; after that it becomes the gap between stars.
	/// </summary>
	private float m_starTimer = 2f;
	private int m_starState = 0;
	
	/// <summary>
	/// Delay before the score starts turning into shells; after the first step it is set to a tiny
	/// value, so one step follows each frame.
	/// </summary>
	private float m_unitTimer = 1.5f;
	/// <summary>
	/// Starts as the level score and is counted down by 50 per step in Update, so the score row
	/// shrinks toward 0 on screen.
	/// </summary>
	private int m_UnitPoint = 0;
	
	private int m_uistate = 0;
	
	/// <summary>
	/// Shell count on screen; starts at the stored gold and gains one per full 50 counted off the
	/// score.
	/// </summary>
	private int m_gold = 0;
	
	public GameObject m_FadeInObj = null;
	public StateMachine<LevelFinishWindow> m_state;
	
	internal string m_BonusText = "N/A";
	
	public Texture m_StarBase;
	public Texture m_Star;
	public Texture[] m_Icons;
	   
    // Use this for initialization
    void Start () 
	{
		// The state machine is created here, so Update and the buttons in OnMyWindow depend on
		// Start having run first.
		m_state = new StateMachine<LevelFinishWindow>(this);
		m_state.SetState(MAIN.Instance);
		
		//damage level
		float health = PlayerController.Inst.m_Life;
		float maxhealth = PlayerController.Inst.m_LifeMax;
		// Example: 45 of 60 health gives 0.75, which passes the 0.6 test and costs 10 points.
		m_damageState = health/maxhealth;
		int damageDown = 0;
		//damage
		if (GameData.Language==0)
		{
	        // The thresholds are tested from highest to lowest, so the first match wins. With a
	        // ratio at or below 0, no branch matches: the text stays empty and damageDown stays 0.
	        // The same is true for any language other than 0 or 1.
	        if(m_damageState>0.99f)
			{
				m_damageText = "完好如初";
				damageDown = 0;
			}
			else if(m_damageState>0.6f)
			{
				m_damageText = "轻微损害";
				damageDown = 10;
			}
			else if(m_damageState>0.25f)
			{
				m_damageText = "受损严重";
				damageDown = 20;
			}
			else if(m_damageState>0f)
			{
				m_damageText = "破坏殆尽";
				damageDown = 30;
			}
		}
		else if (GameData.Language==1)
		{
	        if(m_damageState>0.99f)
			{
				m_damageText = "Perfect Shape";
				damageDown = 0;
			}
			else if(m_damageState>0.6f)
			{
				m_damageText = "Slightly Damaged";
				damageDown = 10;
			}
			else if(m_damageState>0.25f)
			{
				m_damageText = "Severely Damaged";
				damageDown = 20;
			}
			else if(m_damageState>0f)
			{
				m_damageText = "Destroyed";
				damageDown = 30;
			}
		}
		
		m_UnitPoint = PlayerController.Inst.m_Score;
		Debug.Log("Unit Point "+ m_UnitPoint);
		
		// The game time is truncated to whole seconds. The middle step is (total / 60) % 60, so
		// 3725 seconds gives 1 hour, 2 minutes and 5 seconds.
		int total_time = (int)GameManager.Inst.m_GameTime;
		int hours = total_time / 3600;
        int minutes = total_time / 60%60;
        int seconds = total_time % 60;
        Debug.Log("Time used:"+hours+"/"+minutes+"/"+seconds);
		
		Debug.Log("Total meat:"+ GameManager.Inst.m_GameMeat);
        // The penalty points are cast to int, which truncates them. Example: a deduction of 10
        // plus 5 penalty points gives a rate of 85, which earns 2 stars. Three stars need a total
        // deduction of 0.
        int totalDamageState = damageDown + (int)PlayerController.Inst.m_SubPoint;
        int totalrate = 100 - totalDamageState;
        if (totalrate > 99)
        {
            m_StarLevel = 3;
        }
        else if (totalrate > 80)
        {
            m_StarLevel = 2;
        }
        else
        {
            m_StarLevel = 1;
        }

        m_gold = GameData.Gold;
		// In arcade mode nothing below runs: no unlocks, stars, high score, gold, trophy counters,
		// save or leaderboard submissions.
		if( PlayerController.Inst.m_ArcadePlayMode )
		{
			return;
		}
		
		for(int i =0;i<PlayerController.Inst.m_Bonus.Length;i++)
		{
			GameData.UnlockNewKey(PlayerController.Inst.m_Bonus[i]);
		}
		// The unlock call takes LevelNum, while the star and high-score tables are indexed by
		// LevelNum - 1, so level 1 is stored at index 0.
		GameData.SetUnlockLevel(GameManager.LevelNum);
		GameData.SetStar(GameManager.LevelNum-1,m_StarLevel);
		GameData.SetHighscore(GameManager.LevelNum-1,m_UnitPoint);
		GameData.SetGold(m_UnitPoint/50);
		
		GameData.IsContinue = 0;
		
		// Slot 0 holds the unlock progress. Slots 1 and 2 are both rebuilt from scratch as the
		// star sum over all 32 levels.
		GameData.CupState[0] = GameData.GetUnlockLevel();
		GameData.CupState[1] = 0;
		GameData.CupState[2] = 0;
		for(int i =0;i<32;i++)
		{
			GameData.CupState[1]+=GameData.Star[i];
			GameData.CupState[2]+= GameData.Star[i];
		}
		
		// Each kill counter is only added to while it is below its cap. A single add can still
		// carry it past the cap, after which it stops growing.
		if(GameData.CupState[5]<100000)
		{
			GameData.CupState[5]+=PlayerController.Inst.m_AData.MeleeKill;
		}
		if(GameData.CupState[6]<100000)
		{
			GameData.CupState[6]+=PlayerController.Inst.m_AData.ArrowKill;
		}
		if(GameData.CupState[7]<100000)
		{
			GameData.CupState[7]+=PlayerController.Inst.m_AData.BeastKill;
		}
		if(GameData.CupState[8]<100000)
		{
			GameData.CupState[8]+=PlayerController.Inst.m_AData.WaterKill;
		}
		if(GameData.CupState[9]<100000)
		{
			GameData.CupState[9]+=PlayerController.Inst.m_AData.GaintKill;
		}
		
		if(GameData.CupState[10]<999999999)
		{
			GameData.CupState[10]+=PlayerController.Inst.m_AData.TotalKilled;
		}
		if(GameData.CupState[11]<100000)
		{
			GameData.CupState[11]+=PlayerController.Inst.m_AData.Fly3Killed;
		}
		if(GameData.CupState[12]<100000)
		{
			GameData.CupState[12]+=PlayerController.Inst.m_AData.Boss1Killed;
		}
        if (GameData.CupState[13] < 100000)
		{
			GameData.CupState[13]+=PlayerController.Inst.m_AData.Boss2Killed;
		}
		if(GameData.CupState[14]<100000)
		{
			GameData.CupState[14]+=PlayerController.Inst.m_AData.Boss3Killed;
		}
				
		//save game data;
		GameData.SaveGameData();
        
        // Saving comes after all CupState updates, so every counter change above is written in one
        // save. The leaderboard sums below read the tables after this level's star and high score
        // were set.
        int starsum = 0;
        for (int i = 0; i < 32; i++)
        {
            starsum += GameData.HiScores[i];
        }
        // The name starsum is misleading: this value is the sum of the high scores of all 32
        // levels.
        Kongregate.SubmitScore("High Score", starsum);
        Kongregate.SubmitScore("Level" + GameManager.LevelNum + " Score", GameData.HiScores[GameManager.LevelNum - 1]);

        int count1 = 0;
        for (int i = 0; i < 32; i++)
        {
            count1 += GameData.Star[i];
        }
        Kongregate.SubmitScore("Collected Stars", count1);
        Kongregate.SubmitScore("Killed Enemies", PlayerController.Inst.m_AData.TotalKilled);
        Kongregate.SubmitScore("Completed Levels", GameData.GetUnlockLevel());
        // Float division then a cast truncates toward zero, so a score of 120 reports 2 shells.
        Kongregate.SubmitScore("Collected Shells", (int)(m_UnitPoint / 50f));
	}
    
	protected override void SetupGUI()
	{
		base.SetupGUI();
        // Button sizes come from the background texture of the CloseBut style. They shrink to 60%
        // when the UI scale is below 0.6, and every result button uses them.
        m_butWidth = GUI.skin.GetStyle("CloseBut").normal.background.width;
		m_butHeight = GUI.skin.GetStyle("CloseBut").normal.background.height;
		if(m_UIScale<0.6f)
		{
			m_butWidth = m_butWidth*0.6f;
			m_butHeight = m_butHeight *0.6f;
		}
	}
	
	
	
	// Update is called once per frame
	void Update () 
	{
		// The MAIN state forwards to OnUpdate; the LOADING state does nothing per frame.
		m_state.UpdateState();
		
		if( 0 == m_uistate )
		{
		  if( !PlayerController.Inst.m_ArcadePlayMode )
		  {
			  if(m_unitTimer>0)
			  {
				m_unitTimer -= Time.deltaTime;
			  }
			  
			  // The countdown only starts once the delay has run out and stops when the score
			  // reaches 0.
			  if(m_unitTimer<=0 && m_UnitPoint>0)
			  {
				   m_UnitPoint-=50;
				   // This adds a shell for each full 50 taken. So a score of 120 counts 70, then 20,
				   // and adds two shells, matching 120/50 = 2, and 100 adds two as well.
				   if(m_UnitPoint>=0)
				   {
				     m_gold++;
				   }
				   else
				   {
				     m_UnitPoint = 0;
				   }
				  
				   // Setting a tiny positive value rather than 0 lets the next frame's delta push
				   // it back to 0 or below, so one 50-point step happens per frame.
				   m_unitTimer = 0.001f;	
			  }
		  }
		}
		
		if(m_starTimer>0)
		{
			m_starTimer-=Time.deltaTime;
		}
		
		// With 3 stars and the default timers, stars appear at about 2.0, 2.25 and 2.5 seconds.
		// m_starState never passes m_StarLevel.
		if(m_starTimer<=0 && m_starState<m_StarLevel)
		{
			m_starState++;
			m_starTimer = 0.25f;
		}
	}
	
	void OnGUI()
	{
		GUI.skin = m_Skin;
		OnMyGUI();
	}
	
	protected override void OnMyWindow(int id) 
	{
		base.OnMyWindow(id);
		GUI.DrawTexture( new Rect(m_wndWidth*0.5f - m_UIApprove.width*m_UIScale*0.5f,m_wndHeight*0.03f, m_UIApprove.width*m_UIScale, m_UIApprove.height*m_UIScale), m_UIApprove, ScaleMode.ScaleToFit );
		// labelwidth is really the vertical step between rows, at 10% of the window height. The
		// rows fall at 25%, 35% and 45% of the height, and the award row at 65%.
		float labelheight = m_wndHeight*0.25f;
		float labelwidth = m_wndHeight*0.1f;
		
		// Icons shrink by 0.2 of scale whenever the UI scale is above 0.5, so a scale of 1 draws
		// them at 0.8.
		float iconScale = m_UIScale;
		if(iconScale>0.5f)
		{
			iconScale -=0.2f;
		}
		string txt1 = string.Empty;
		string txt2 = string.Empty;
		string txt3 = string.Empty;
		string txt4 = string.Empty;
		if (GameData.Language==0)
		{
			txt1 = "部落状况";
		    txt2 = "单位得分";
		    txt3 = "贝壳数量";
		    txt4 = "过关奖励";
		}
		else if (GameData.Language==1)
		{
			txt1 = "Health";
		    txt2 = "Score";
		    txt3 = "Shell";
		    txt4 = "Award";
		}
		
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		GUI.DrawTexture( new Rect(Screen.width*0.112f,labelheight+m_Icons[0].height*iconScale*0.1f,m_Icons[0].width*iconScale,m_Icons[0].height*iconScale ), m_Icons[0] );
		GUI.Label( new Rect(Screen.width * 0.175f,labelheight, 200,30), txt1);
		GUI.color = new Color(1,1,0);
		// The value column is offset by the width of m_Icons[2] on every row, so all values line
		// up in one column. Resetting GUI.color afterward stops the yellow from carrying into
		// later draws.
		GUI.Label( new Rect(Screen.width *0.175f+m_Icons[2].width*iconScale + 20,labelheight, 200,30), m_damageText);
		GUI.color = new Color(1,1,1);
		
		labelheight+=labelwidth;
		GUI.DrawTexture( new Rect(Screen.width*0.112f,labelheight-m_Icons[1].height*iconScale*0.0f,m_Icons[1].width*iconScale,m_Icons[1].height*iconScale ), m_Icons[1] );
		GUI.Label( new Rect(Screen.width * 0.175f,labelheight, 200,30), txt2);
		GUI.color = new Color(1,1,0);
		GUI.Label( new Rect(Screen.width *0.175f+m_Icons[2].width*iconScale + 20,labelheight, 200,30), m_UnitPoint.ToString());
		GUI.color = new Color(1,1,1);
		
        labelheight += labelwidth;
        GUI.DrawTexture(new Rect(Screen.width * 0.108f, labelheight - m_Icons[2].height * iconScale * 0.0f, m_Icons[2].width * iconScale, m_Icons[2].height * iconScale), m_Icons[2]);
		GUI.Label( new Rect(Screen.width * 0.175f,labelheight, 200,30), txt3);
		GUI.color = new Color(1,1,0);
		GUI.Label( new Rect(Screen.width *0.175f+m_Icons[2].width*iconScale + 20,labelheight, 200,30), m_gold.ToString());
		GUI.color = new Color(1,1,1);
		
		labelheight+=labelwidth*2;
		GUI.Label( new Rect(Screen.width * 0.175f,labelheight, 200,30), txt4);
		GUI.color = new Color(1,1,0);
		GUI.Label( new Rect(Screen.width *0.175f+m_Icons[2].width*iconScale + 20,labelheight, 400,30), m_BonusText);
		GUI.color = new Color(1,1,1);		
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		//star
		float scale2 = m_UIScale;
		// Stars are never drawn below 0.7 scale, even when the rest of the UI is smaller.
		if(scale2<0.7f)
		{
			scale2 = 0.7f;
		}
		float starx = m_wndWidth*0.55f;
		float staroffsetx = m_Star.width*scale2;
		for(int i=0;i<3;i++)
		{
			GUI.DrawTexture( new Rect(starx, m_wndHeight*0.25f, m_StarBase.width*scale2,m_StarBase.height*scale2), m_StarBase, ScaleMode.ScaleToFit ); 
		    starx +=staroffsetx;
		}
		starx = m_wndWidth*0.55f;
		// Filled stars are drawn over the three empty bases at the same positions, using the same
		// step, from left to right.
		for(int i=0;i<m_starState;i++)
		{
			GUI.DrawTexture( new Rect(starx, m_wndHeight*0.25f, m_Star.width*scale2,m_Star.height*scale2), m_Star, ScaleMode.ScaleToFit ); 
		    starx +=staroffsetx;
		}
		
		
		float but_wid = m_butWidth;
		float but_hei = m_butHeight;
		float yoffset = 0.1f;
		float yy = m_wndHeight - m_wndHeight*yoffset - but_hei*1.2f;
		
		if(GUI.Button( new Rect( m_wndWidth/2-but_wid*3, yy,	but_wid,  but_hei), string.Empty, "return" ))//back to main menu
		{
			m_NextLevel = "MainMenu";
			m_state.SetState(LOADING.Instance);
		}
		
		if(GUI.Button( new Rect( m_wndWidth/2-but_wid/2, yy,	but_wid,  but_hei), string.Empty, "replay" ))//level replay
		{
			// Replay reloads the current scene by name; return uses MainMenu. In each case
			// m_NextLevel must be set before SetState, because LOADING.Enter copies it.
			m_NextLevel = Application.loadedLevelName;
			m_state.SetState(LOADING.Instance);
		}
		
		//NEXT LEVEL
		if(PlayerController.Inst.m_ArcadePlayMode)
		{
		  // In arcade mode only the next button is greyed out. GUI.enabled is set back to true
		  // afterward, so GUI drawn later is not left disabled.
		  GUI.enabled = false;
		}
		if(GUI.Button( new Rect( m_wndWidth/2+ but_wid*2, yy,	but_wid,  but_hei), string.Empty, "butnext" ))
		{
			GameManager.LevelNum++;
			// The level number is capped at 32, so finishing the last level keeps it on 32 and
			// goes to the world map.
			if(GameManager.LevelNum>32)
			{
				GameManager.LevelNum = 32;
			}
			
			m_NextLevel = "WorldMap";
			m_state.SetState(LOADING.Instance);
		}
		GUI.enabled = true;
	}
	
	
	public class MAIN:State<LevelFinishWindow>
	{
		public static MAIN Instance =  new MAIN();
		
		public  override bool Enter(LevelFinishWindow t)
		{
			return false;
		}
		
		public  override bool Execute(LevelFinishWindow t)
		{ 
			// OnUpdate runs once per frame for as long as the window stays in this state.
			t.OnUpdate();
			return true;
		}
		
		public  override bool Exit(LevelFinishWindow t)
		{
			return false;
		}
	}
	
	public class LOADING:State<LevelFinishWindow>
	{
		public static LOADING Instance =  new LOADING();
		/// <summary>
		/// Instance is a single static object, so this field is shared by every window that enters
		/// LOADING.
		/// </summary>
		float oldtime = 0;
		
		public  override bool Enter(LevelFinishWindow t)
		{
			oldtime = Time.time;
			t.SetToBackground();
			// The fade object must carry a FadeImage component; it receives the scene name chosen
			// by the button.
			GameObject canvas = GameObject.Instantiate(t.m_FadeInObj) as GameObject;
			FadeImage img = canvas.GetComponent<FadeImage>();
			img.m_NextLevelName = t.m_NextLevel;
			
			return false;
		}
		
		public  override bool Execute(LevelFinishWindow t)
		{ 
			// Nothing happens per frame; the window stays idle while the fade object takes over.
			return true;
		}
		
		public  override bool Exit(LevelFinishWindow t)
		{
			return false;
		}
	}
}
