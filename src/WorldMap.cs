/*
 * Runs the world map scene. It builds the HUD (score, gold, a level toolbar, confirm buttons and
 * menu buttons), lets the player drag the camera and pick level marks by raycast, then either
 * enters the chosen level or goes to the shop, the camps, achievements or the main menu. A
 * StateMachine<WorldMap> with four nested states calls back into the map's update methods each
 * frame, and OnGUI draws only in MainMenuMain. UpdateLevelMarks sets m_CurrentBut and
 * m_CurrentLevel, which UpdateLevelButtons and the confirm buttons then use. Scene changes go
 * through MainMenuLoading, which passes m_NextLevelName to a fade object.
 */
using UnityEngine;
using System.Collections;



public class WorldMap : MonoBehaviour 
{
	/// <summary>
	/// Static handle assigned in Awake; a map that wakes later overwrites it.
	/// </summary>
	public static WorldMap Inst;
	
	public GUISkin m_skin;
	public LayerMask m_ButtonLayer;
	public GameObject m_FadeOutImage;
	public GameObject m_FadeImage;

	public Texture m_MapToolBar;
	protected GUITexture m_Mapbar;
	public GameObject m_TextPrefab;
	protected GUIText m_LevelDesc;
	
	public Texture[] m_Icons;
	public Texture[] m_Levels;	
	protected GUITexture m_LevelShow;
	
	public GameObject m_PlayerController;
	//MenuButtons
	public GameObject[] m_MenuButtonPrefabs;
	protected GUIButton[] m_MenuButtons;	
	public GameObject[] m_ConfirmButtons;
	
	/// <summary>
	/// Holds the GUIButton components of the instantiated m_ConfirmButtons, in prefab order.
	/// UpdateConfirmButtons treats a result of 0 as back and 1 as enter.
	/// </summary>
	public ArrayList m_ConfirmButtonList = new ArrayList();

	public ArrayList m_LevelMarkList = new ArrayList();
	
	public GameObject m_AchievmentWindow;
	

	//Statemachine
	public StateMachine<WorldMap> m_state;	
	protected int m_CurrentSmallbut = -1;
	protected string m_NextLevelName = string.Empty;
	
	//level buttons data
	protected string m_MapInfo = string.Empty;
	/// <summary>
	/// 1-based ID of the selected level mark, or -1 when nothing is selected. It is reduced by one
	/// to index m_Levels and m_LevelDescs.
	/// </summary>
	private int m_CurrentLevel = -1;	 
	
	//status info
	protected GUILevelMark3D m_CurrentBut;
	protected Vector3 m_CurrentMarkPos;
	protected GUILevelMark3D m_HighlightBut;
	protected Texture m_MapTexture;
	
	protected GameCamera m_Camera;
	protected float m_Timer;
	
	protected int m_totalScore;
	
	private float m_butWidth = 100;
	private float m_butHeight = 100;
	protected float m_uiScale = 1.0f;
	protected string[] m_LevelDescs;
	
	public GameObject m_SoundPlayerPrefab;
	
	protected SoundPlayer m_sPlayer;
	
	void Awake()
	{
		Inst = this;
		
		
		// The total score sums HiScores for the first GetUnlockLevel() entries; with an unlock
		// level of 3, indices 0, 1 and 2 are added.
		for( int i = 0; i < GameData.GetUnlockLevel(); i++ )
			m_totalScore += GameData.HiScores[i];
		
		
		GameData.IsContinue = 0;
		
		
		// There are always 32 slots, one per level. A Language value other than 0 or 1 leaves
		// every entry null, and ShowEditMode then assigns that null as the text.
		m_LevelDescs = new string[32];
		if( GameData.Language == 0 )
		{
							
			m_LevelDescs[0] = "第1章 序曲(10波)\n-观察士兵的攻击范围.\n-注意用弓箭手防空.";
			m_LevelDescs[1] = "第2章 一小波怪物(15波)\n-驯兽师可降低敌人的防守力.\n-在驯兽师后方组织打击更有效.";				
			m_LevelDescs[2] = "第3章 狼烟四起(18波)\n-宠物狼可以为前期节省大量资源.\n-将士兵放在拐角会获得更多攻击时间.";
			m_LevelDescs[3] = "第4章 战争升级(20波)\n-升2级可取得更好的攻击效果.\n-2级驯兽师的辅助效果更明显!";
			m_LevelDescs[4] = "第5章 混战(20波)\n-观察不同敌人的行动路线.\n-危急时刻可用落石.";
			m_LevelDescs[5] = "第6章 阴影渐近(25波)\n-敌人有两条完全不同的进攻路线.\n-3级驯兽师是胜利的保障.";
			m_LevelDescs[6] = "第7章 运气之战(10波)\n-完全凭运气过关.\n-将前期无用的士兵卖掉换肉.";
			m_LevelDescs[7] = "第8章 破坏之王(25波)\n-不要被破坏之王吓倒!\n-注意驯兽师和弓箭手的分布!";
			m_LevelDescs[8] = "第9章 敌人在对岸(20波)\n-普通单位对水中的敌人攻击力会降低.\n-近战单位无法攻击水中的敌人!";
			m_LevelDescs[9] = "第10章 打渔斗士(25波)\n-渔夫对水中的敌人会增加攻击力!\n-陆地是最后的防线.";
			m_LevelDescs[10] = "第11章 落进水里的箱子(25波)\n-可以用箱子将怪物赶出水面!\n-驯兽师是渔夫的最佳拍档!";
			m_LevelDescs[11] = "第12章 少数精锐(30波)\n-鹿大师携精兵出战,量少质高!\n-青蛙是水中作战的好帮手.";
			m_LevelDescs[12] = "第13章 速战速决?(30波)\n-突袭变成拉锯战!\n";
			m_LevelDescs[13] = "第14章 水中激战(30波)\n-本关没有陆地!\n-这里是渔夫的世界!";
			m_LevelDescs[14] = "第15章 让运气随风(15波)\n-好运不是常有.\n-坏运也不一定总来.";
			m_LevelDescs[15] = "第16章 最后的光明(30波)\n-敌人决定发动一次大规模攻击.\n-注意如何有效利用有限的陆地空间.";
			m_LevelDescs[16] = "第17章 午夜舞者(25波)\n-夜晚关掉落肉减半,人容易睡着!\n-舞娘可增加周围伙伴的能力并不会睡着!";
			m_LevelDescs[17] = "第18章 黑暗精灵(30波)\n-蝙蝠是对空作战的好帮手.\n-注意扩张地盘的时机.";
			m_LevelDescs[18] = "第19章 平行线(30波)\n-可攻击下方出口的点很少.\n-留意越来越多的空军!";
			m_LevelDescs[19] = "第20章 机关重重(30波)\n-笼子适合放在战场后方埋伏.\n-用笼子消灭敌人可以获得更多的肉.";
			m_LevelDescs[20] = "第21章 孤立无援(30波)\n-被包围了?\n-敌人的空军越来越强大!";
			m_LevelDescs[21] = "第22章 冰雪女王来袭(30波)\n-再强大的敌人也可以把它毒倒!\n-毒药可以有效克制敌人的密集进攻.";
			m_LevelDescs[22] = "第23章 梦中猜想(20波)\n-运气不好就多睡一会儿.";
			m_LevelDescs[23] = "第24章 黎明前的黑暗(30波)\n-本关有3个敌人出生点.\n-挺过最后的黑夜就进入冬天了.";
			m_LevelDescs[24] = "第25章 冬日黎明(25波)\n-3级大力士的攻击范围非常大!\n-舞娘可以适当加快大力士的攻击速度!";
			m_LevelDescs[25] = "第26章 时间暂停(30波)\n-冰冻可以将全屏怪物冻结.";
			m_LevelDescs[26] = "第27章 雪原对决(30波)\n-现在，已经没有什么可以阻挡我们!";
			m_LevelDescs[27] = "第28章 背水一战(30波)\n-这里是冰河!\n-渔夫又回来了!";
			m_LevelDescs[28] = "第29章 冰与火之歌(30波)\n-在冰与雪之中，接受战火的洗礼吧!";
			m_LevelDescs[29] = "第30章 决战将近(30波)\n-已经可以看到冰雪女王的老巢!\n-对付强悍的敌人需要强悍的武器!";
			m_LevelDescs[30] = "第31章 力量的凯旋(25波)\n-在决战之前尽情的奔放吧!";
			m_LevelDescs[31] = "第32章 螺旋迷宫(40波)\n-这将是最后的考验!\n-但这不是终点.";
			
		}
		else if( GameData.Language == 1 )
		{
			//english version
			m_LevelDescs[0] = " 1. Prelude (10 waves)\n-Pay attention to defense area.\n-Use Archer against aerial units.";
			m_LevelDescs[1] = " 2. Waves of animals (15 waves)\n-Tamer can weaken the enemies.\n-Build your defense behind her.";				
			m_LevelDescs[2] = " 3. Wolfdogs everywhere (18 waves)\n-Pet Wolfdogs are free.\n-Strategically place soldiers.";
			m_LevelDescs[3] = " 4. Escalation of war (20 waves)\n-Upgrade your soldiers.";
			m_LevelDescs[4] = " 5. Tough Battle (20 waves)\n-Pay attention to enemy's routes.\n-Be quick to use the Falling Stone.";
			m_LevelDescs[5] = " 6. Shadow is near (25 waves)\n-There are two routes of attack.\n-Upgrade your Tamers will help.";
			m_LevelDescs[6] = " 7. Try your luck (10 waves)\n-This is all about your luck.\n-Sell useless soldiers early to gain meat.";
			m_LevelDescs[7] = " 8. King of Destruction (25 waves)\n-Don't be afraid of the Armadillo Devil.\n-Create combo with Tamers and Archers.";
			m_LevelDescs[8] = " 9. Enemy across the river (20 waves)\n-Combat soldier can not attack in water.\n-Archer is also weak in water.";
			m_LevelDescs[9] = " 10. The Fisherman fighter (25 waves)\n-The Fisherman is best in waterway.\n-Pay attention to utilize ground field.";
			m_LevelDescs[10] = " 11. Wooden crate (25 waves)\n-Use the wooden crate in water.\n-Tamers will help fishermen.";
			m_LevelDescs[11] = " 12. The Elites (30 waves)\n-The Deer Devil has come out.\n-Pet frogs are helpers in the waterway.";
			m_LevelDescs[12] = " 13. Quick and Decisive (30 waves)\n-Build defense over the waterway.\n";
			m_LevelDescs[13] = " 14. Battle over water (30 waves)\n-No ground field in this level.\n-Fishermen rule the waterway.";
			m_LevelDescs[14] = " 15. Let your luck play out (15 waves)\n-Good luck is hard to come by.\n-But bad luck is not always.";
			m_LevelDescs[15] = " 16. Dusk (30 waves)\n-Last battle before darkness falls.\n-Use the ground field effectively.";
			m_LevelDescs[16] = " 17. Midnight Dancer (25 waves)\n-Can only get half of the meat at night.\n-Dancer can keep soldiers awake.";
			m_LevelDescs[17] = " 18. Spirits of the Darkness (30 waves)\n-Bats are good helper for aerial defense.\n-Pay attention to when to expand.";
			m_LevelDescs[18] = " 19. The Parellel (30 waves)\n-Select your defense positions carefully.\n-Pay attention to increasing aerial attack.";
			m_LevelDescs[19] = " 20. Traps after traps (30 waves)\n-Use cage to collect more meat.\n-Place the cage close to your home.";
			m_LevelDescs[20] = " 21. Surrounded (30 waves)\n-Your are surrounded on all sides.\n-Watch for strong aerial attack.";
			m_LevelDescs[21] = " 22. Attack of the Ice Devil (30 waves)\n-The poison has strong effect on devils.\n-It's the best against a dense wave.";
			m_LevelDescs[22] = " 23. Guessing in your dream (20 waves)\n-Not so lucky? Go back to sleep.";
			m_LevelDescs[23] = " 24. Darkness before dawn (30 waves)\n-This level has 3 spawn points.\n-Winter will come after tonight.";
			m_LevelDescs[24] = " 25. Winter Dawn (25 waves)\n-Giant has unbelievable defense area.\n-Dancer can speed up his action.";
			m_LevelDescs[25] = " 26. Time Freezer (30 waves)\n-Ice can freeze time.\n-Everything stops.";
			m_LevelDescs[26] = " 27. Ice field battle (30 waves)\n-Now, nothing can hold us back.";
			m_LevelDescs[27] = " 28. Battle over the icy river (30 waves)\n-Bring the Fisherman back.\n-You need him for this battle.";
			m_LevelDescs[28] = " 29. Song of Fire and Ice (30 waves)\n-Tense battle amidst snow and ice.\n-Fight to protect your home.";
			m_LevelDescs[29] = " 30. End is near (30 waves)\n-Almost see the home of the Ice Devil.\n-Upgrade your weapons.";
			m_LevelDescs[30] = " 31. Triumph of the force (25 waves)\n-Recharge yourself before the final battle.";
			m_LevelDescs[31] = " 32. Spiral Maze (40 waves)\n-This is the final battle.\n-But it is not the end.";
		}
	}
	
	void OnApplicationQuit()
	{
		//save hi_score
		GameData.SaveGameData();
	}
	
	void Start()
	{
		Instantiate( m_FadeOutImage );
		
		m_Camera = Camera.main.GetComponent<GameCamera>();
		// UI scale is screen width relative to 1024 pixels, capped at 1. num keeps the value from
		// before the lower clamp, so on a 400-pixel-wide screen m_uiScale becomes 0.5 while num
		// stays about 0.39, and the confirm buttons are scaled by num.
		m_uiScale = (float)Screen.width/1024.0f;
		if( m_uiScale > 1.0f) m_uiScale = 1.0f;
		
		float num = m_uiScale;
		if( num < 0.5f ) m_uiScale = 0.5f;
		
		//ConfirmButtons
		for( int i = 0; i < m_ConfirmButtons.Length; i++ )
		{
			GameObject go = (GameObject)Instantiate( m_ConfirmButtons[i]);
			GUIButton but = go.GetComponent<GUIButton>();
			but.Ini();
			but.SetScale( num );
			// Both confirm buttons start at (460, 45) scaled by m_uiScale; the second is moved 100
			// scaled pixels left, for example to x = 360 at scale 1.
			Vector3 pos = new Vector3( 460*m_uiScale, 45*m_uiScale, 1.0f);
			if( i == 0)
			{
			}
			else if( i == 1 )
			{
				pos.x -= 100*m_uiScale;
			}
			
			but.SetScreenPosition(pos);
			m_ConfirmButtonList.Add(but);
		}
		
		//Level Name & Hi_Score
		float scale = (float)Screen.width/1024.0f;		
		if( scale > 1.0f) scale = 1.0f;		
		if( scale < 0.5f) scale = 0.5f;
			
		
		//show toolbar info
		Vector3 showmap = Camera.main.ScreenToViewportPoint( new Vector3(80*scale, Screen.height - ((float)m_MapToolBar.height+10)*num, 1.0f) );
		
		m_Mapbar = Core.CreateGUITexture( m_MapToolBar, scale, false ).GetComponent<GUITexture>();
		m_Mapbar.transform.position = showmap;
		m_Mapbar.enabled = false;
		
		// The description text is moved 0.2 viewport widths right of the toolbar anchor and raised
		// by one in z, so it draws in front of the bar.
		showmap.x += 0.2f;
		showmap.z += 1.0f;
		// The vertical offset is the bar's pixel inset height minus a margin (35 scaled pixels on
		// screens under 384 pixels tall, 42 otherwise), divided by screen height to stay in
		// viewport units.
		if( Screen.height < 384.0f ) 
		showmap.y += ( (m_Mapbar.guiTexture.pixelInset.height) - 35*scale)/(float)Screen.height;
		else showmap.y += ( (m_Mapbar.guiTexture.pixelInset.height) - 42*scale)/(float)Screen.height;
		
		m_LevelDesc = Core.CreateText2D( m_TextPrefab, showmap, new Color(1.0f, 1.0f, 1.0f), "" );
		
		
		// The level thumbnail starts with the first texture and is replaced in UpdateLevelMarks;
		// it stays hidden until edit mode.
		m_LevelShow = Core.CreateGUITexture( m_Levels[0], scale, false ).GetComponent<GUITexture>();
		m_LevelShow.enabled = false;
		
		// Recomputes the same anchor as the toolbar, then nudges the thumbnail right, up and
		// forward so it sits on the bar.
		showmap = Camera.main.ScreenToViewportPoint( new Vector3(80*scale, Screen.height - ((float)m_MapToolBar.height+10)*num, 1.0f) );
		showmap.x += 0.03f;
		showmap.y += 0.0535f;
		showmap.z += 0.2f;
		m_LevelShow.transform.position = showmap;
		
		Instantiate( m_PlayerController );
		
		// PlayerController.Inst is read right after Instantiate, so the controller must set it
		// while it is being instantiated.
		PlayerController.Inst.m_State = PlayerController.StateID.Edit;
		
		//MenuButtons
		CreateMenuButtons();
		
		
		//statemachine
		m_state = new StateMachine<WorldMap>(this);
		// The machine starts in MainMenuMain, whose Enter calls ShowEditMode(false). That call
		// touches the toolbar, text, thumbnail, PlayerController and menu buttons, so all of them
		// must already exist at this point.
		m_state.SetState( MainMenuMain.Inst );
		
		//music control
		if( SoundPlayer.Instance == null )
		{
			m_sPlayer = ((GameObject)Instantiate( m_SoundPlayerPrefab )).GetComponent<SoundPlayer>();
		}
		else m_sPlayer = SoundPlayer.Instance;
		
	}

	void Update()
	{
		m_state.UpdateState();
	}
	
	void OnGUI()
	{
		GUI.skin = m_skin;
		
		// Score and gold are drawn only while the player is browsing the map, not in edit, pause
		// or loading.
		if( m_state.IsState(MainMenuMain.Inst))
			OnMainMenu();
		
	}
	

	//Main Menu---------------------------------------------------
	
	private void OnMainMenu()
	{
		// The icon is drawn at 80% of its scaled size near the horizontal middle, and the score
		// label starts just right of the icon's drawn width.
		GUI.DrawTexture(new Rect(Screen.width*0.45f, Screen.height - m_Icons[0].height*m_uiScale, m_Icons[0].width*m_uiScale*0.8f, m_Icons[0].height*m_uiScale*0.8f ), m_Icons[0]);
		GUI.color = new Color(1.0f, 1.0f, 0.7f);
		GUI.Label( new Rect(Screen.width*0.45f + m_Icons[0].width*m_uiScale*0.8f, Screen.height - m_Icons[0].height*m_uiScale*0.9f, 150,50), m_totalScore.ToString(), "NumberText" );
		GUI.color = new Color(1.0f, 1.0f, 1.0f);
		
		GUI.DrawTexture(new Rect(7, Screen.height - m_Icons[1].height*m_uiScale, m_Icons[1].width*m_uiScale*0.8f, m_Icons[1].height*m_uiScale*0.8f ), m_Icons[1]);
		GUI.color = new Color(1.0f, 1.0f, 0.7f);
		GUI.Label( new Rect(m_Icons[1].width*m_uiScale*0.95f, Screen.height - m_Icons[1].height*m_uiScale*0.9f, 150,50), GameData.Gold.ToString(), "NumberText" );
		GUI.color = new Color(1.0f, 1.0f, 1.0f);
	}
	
	
	protected void CreateMenuButtons()
	{
		// With no prefabs, m_MenuButtons stays null and ShowMenuButtons does nothing, because it
		// loops over the empty prefab array.
		if( m_MenuButtonPrefabs.Length <= 0 ) return;
		//instantiate button
		m_MenuButtons = new GUIButton[ m_MenuButtonPrefabs.Length ];
		
		float num = m_uiScale;
		if( num < 0.5f ) num = 0.5f;
			
		
		for( int i = 0; i < m_MenuButtonPrefabs.Length; i++ )
		{
			GameObject go = (GameObject)Instantiate(m_MenuButtonPrefabs[i] );
			m_MenuButtons[i] = go.GetComponent<GUIButton>();
			m_MenuButtons[i].Ini();
			m_MenuButtons[i].SetScale( num ); 
		}
		
		//set buttons position
		m_MenuButtons[0].SetPosition( new Vector3(0.01f, 0.84f, 1 ));
		m_MenuButtons[1].SetPosition( new Vector3( 0.30f, 0.84f, 1 ));
		m_MenuButtons[2].SetPosition( new Vector3( 0.6f, 0.84f, 1 ));
		m_MenuButtons[3].SetPosition( new Vector3( 0.89f, 0.84f, 1 ));
		m_MenuButtons[4].SetPosition( new Vector3( 0.92f, 0.01f, 1 ));
		
		// The first four buttons are disabled when their key is locked, but only once GameData
		// reports it is initialized; before that, every button stays active.
		if( !GameData.IsUnlockKey(GameData.KeyID.Shop) && GameData.IsInitialized)m_MenuButtons[0].SetActiv(false);
		if( !GameData.IsUnlockKey(GameData.KeyID.SoldierCamp)&& GameData.IsInitialized)m_MenuButtons[1].SetActiv(false);
		if( !GameData.IsUnlockKey(GameData.KeyID.MonsterCamp)&& GameData.IsInitialized)m_MenuButtons[2].SetActiv(false);
		if( !GameData.IsUnlockKey(GameData.KeyID.Achievment)&& GameData.IsInitialized)m_MenuButtons[3].SetActiv(false);
	}
	
	
	protected int UpdateMenuButtons()
	{
		int ret = -1;
		// Every button is polled each frame with no early exit, so when several report a value,
		// the last one in array order wins.
		for( int i = 0; i < m_MenuButtons.Length; i++ )
		{
			int num = m_MenuButtons[i].UpdateState();
			if( num >= 0 ) ret = num;	
		}
		
		if( ret < 0 ) return ret;
			
		if( ret == 0 )
		{
			// Results 0 to 2 load a scene by name through MainMenuLoading, 3 opens the achievement
			// window over a paused map, and 4 returns to the main menu.
			m_NextLevelName = "Shop";
			m_state.SetState( MainMenuLoading.Inst );
		}
		else if( ret == 1 )
		{
			m_NextLevelName = "SoldierCamp";
			m_state.SetState( MainMenuLoading.Inst );
		}
		else if( ret == 2 )
		{
			m_NextLevelName = "MonsterCamp";
			m_state.SetState( MainMenuLoading.Inst );
		}
		else if( ret == 3 )
		{
			Instantiate( m_AchievmentWindow );
			m_state.SetState( MainMenuPause.Inst );
		}
		else if( ret == 4 )
		{
			//back to menu
			m_NextLevelName = "MainMenu";
			
			// Both camera points are told that the map is being left before the loading state
			// starts.
			CameraPoint.Instance.OnLeaveBigMap();
			CameraPoint1.Instance.OnLeaveBigMap();
			
			m_state.SetState(MainMenuLoading.Inst );
			
			// Game data is saved here only when a sound player is held, and that player object is
			// then destroyed.
			if( m_sPlayer != null )
			{
				GameData.SaveUserData();
				GameData.SaveGameData();
				Destroy(m_sPlayer.gameObject);
			}
		}
		
		return ret;
			
	}
	
	protected void ShowMenuButtons( bool isshow )
	{
		for( int i = 0; i < m_MenuButtonPrefabs.Length; i++ )
		{
			m_MenuButtons[i].Show( isshow );
		}
	}
	
	
	
	
	
	public int UpdateLevelMarks() //return the level number's hevered
	{
		bool mouseup = false;
		bool mousedown = false;
		Vector3 mousep = new Vector3();
		// hited never changes, so the raycast below runs on every call.
		bool hited = true;
		
		float x = 0;
		float y = 0;		

		mouseup = Input.GetMouseButtonUp(0);
		mousedown = Input.GetMouseButton(0); 
		mousep =  Input.mousePosition;
		
		x = Input.GetAxis("Mouse X");
		y = Input.GetAxis("Mouse Y");
		
		// The camera is dragged using the held button and this frame's mouse axis deltas, before
		// any mark is tested.
		m_Camera.Control( mousedown, x, y);
		
		Ray ray = Camera.main.ScreenPointToRay( mousep );
		RaycastHit hit = new RaycastHit();
		bool istouch  = false;
		if( hited )
			istouch = Physics.Raycast(ray, out hit, 1000.0f, (int)m_ButtonLayer );
		
		if( istouch )
		{	
			GUILevelMark3D gb = hit.collider.GetComponent<GUILevelMark3D>(); 
			
			// IDs are 1-based, so a mark responds when m_ID - 1 <= unlock level. With an unlock
			// level of 3, marks 1 to 4 respond and higher ones are ignored.
			if( gb.m_ID-1 <= GameData.GetUnlockLevel() )
			{
				// Releasing the button over a mark selects it: the old selection goes back to
				// Normal, the new one becomes Activate, and the hover is cleared.
				if( mouseup  )
				{
					if( m_CurrentBut ) m_CurrentBut.SetState( GUILevelMark3D.StateID.Normal );
					m_CurrentBut = hit.collider.GetComponent<GUILevelMark3D>();
					m_CurrentBut.SetState( GUILevelMark3D.StateID.Activate );
					m_HighlightBut = null;
				}
				else
				{
					// Hovering moves the highlight but never changes the selected mark; when the
					// hovered mark is the selected one, its state is left alone.
					if( m_HighlightBut != null && m_HighlightBut != m_CurrentBut  )
						m_HighlightBut.SetState( GUILevelMark3D.StateID.Normal );
				
					m_HighlightBut =  hit.collider.GetComponent<GUILevelMark3D>();
				
					if( m_HighlightBut != m_CurrentBut )  m_HighlightBut.SetState( GUILevelMark3D.StateID.Highlight );
				}
			}
			
		}
		else
		{
			// Any frame in which the ray misses every mark clears both the selection and the
			// highlight and resets m_CurrentLevel to -1.
			if( m_CurrentBut ) m_CurrentBut.SetState( GUILevelMark3D.StateID.Normal );
			if( m_HighlightBut ) m_HighlightBut.SetState( GUILevelMark3D.StateID.Normal );
			m_CurrentBut = null;
			m_HighlightBut = null;
			m_CurrentLevel = -1;
		}
		
		// While a mark is selected, its data is copied out every frame: level number, position,
		// info, thumbnail, starting meat, and the m_Levels texture at index m_ID - 1.
		if( m_CurrentBut)
		{	
			m_CurrentLevel =  m_CurrentBut.m_ID;
			
			m_CurrentMarkPos = m_CurrentBut.transform.position;
			
			m_MapInfo = m_CurrentBut.m_info;
			
			m_MapTexture = m_CurrentBut.m_SmallMap;
			
			PlayerController.Inst.SetMeat( m_CurrentBut.m_Meat );
			
			m_LevelShow.texture = m_Levels[ m_CurrentLevel - 1];
			
			return m_CurrentBut.m_ID;
		}
		
		return -1;
	}
	
	
	public int UpdateLevelButtons()
	{
		// A value of zero or less means no selection. Otherwise the map switches to edit mode;
		// because MainMenuMain calls this before UpdateLevelMarks, a mark selected on one frame
		// enters edit mode on the next.
		if( m_CurrentLevel <= 0 )
		{
			ShowLevelButtons( false );
			return -1;
		}
		m_state.SetState( MainMenuEdit.Inst );
		return 1;
			
	}
	
	public void ShowLevelButtons( bool isshow )
	{
	}
	
	public void UpdateConfirmButtons()
	{
		int res = -1;
		// Unlike the menu buttons, the first confirm button with a non-negative result wins.
		for( int i = 0; i <m_ConfirmButtonList.Count; i++ )
		{
			GUIButton but = (GUIButton)m_ConfirmButtonList[i];
			int sta = but.UpdateState();
			if( sta >= 0 )
			{
				res = sta;
				break;
			}
		}
		
		// Result 0 cancels: the map goes back to browsing with the selection cleared, so the level
		// must be picked again.
		if( res == 0 )
		{
			m_state.SetState( MainMenuMain.Inst );
			m_CurrentLevel = -1;
			if( m_CurrentBut ) m_CurrentBut.SetState( GUILevelMark3D.StateID.Normal );
			m_CurrentBut = null;
		}
		else if( res == 1 )
		{
			// Entering a level needs at least one active guard item; otherwise the press is
			// ignored and edit mode stays.
			if( GameData.ActivGuardItemCount <= 0 )
			{
				//cannot enter a level
				return;
			}
			
			// The scene name is built from the level number, so level 7 loads SP_7, and
			// GameManager.LevelNum passes the number on.
			m_NextLevelName = "SP_"+m_CurrentLevel.ToString();
			GameManager.LevelNum = m_CurrentLevel;
			// The check reads the global SoundPlayer.Instance, but the object destroyed is the one
			// cached in m_sPlayer during Start.
			if( SoundPlayer.Instance != null )
			{
				Destroy( m_sPlayer.gameObject );
			}
			m_state.SetState( MainMenuLoading.Inst );
		}
			
			
		
	}
	
    //----------------------------------------------------------------
	private void ShowEditMode( bool isshow )
	{
		// Edit-mode UI and the menu buttons are shown in turn, never together: showing one hides
		// the other.
		PlayerController.Inst.Show( isshow );
		  	
		if( isshow )
		{
			m_Mapbar.enabled = true;
			// The description is refreshed only for a real level; when m_CurrentLevel is 0 or -1,
			// the old text stays.
			if( m_CurrentLevel > 0 )
				m_LevelDesc.text = m_LevelDescs[m_CurrentLevel-1];
			
			m_LevelDesc.enabled = true;
			
			m_LevelShow.enabled = true;
		}
		else
		{
			m_Mapbar.enabled = false;
			
			m_LevelDesc.enabled = false;
			
			m_LevelShow.enabled = false;
		}
		
		foreach( GUIButton but in m_ConfirmButtonList )
		{
			but.Show( isshow );
		}
		
		ShowMenuButtons( !isshow );
		
	}
	
	private void UpdateEditMode()
	{
		UpdateConfirmButtons();
	}
	

	public class MainMenuMain : State<WorldMap>
	{
		public static MainMenuMain Inst = new MainMenuMain();
		public override bool Enter( WorldMap t )
		{
			t.ShowEditMode( false );
					
			return false;
		}
		
		/// <summary>
		/// Checks for a pending level selection first, then the menu buttons, and polls the level
		/// marks only when neither acted, so each frame does at most one of the three.
		/// </summary>
		public override bool Execute( WorldMap t )
		{
			int mark = t.UpdateLevelButtons();
			if( mark >= 0 ) return true;
			
			int res = t.UpdateMenuButtons();
			if( res >= 0 ) return true;
				
			t.UpdateLevelMarks();		
			
			return true;
		}
		
		public override bool Exit( WorldMap t )
		{
			return true;
		}	
	}
	
	private class MainMenuPause : State<WorldMap>
	{
		public static MainMenuPause Inst = new MainMenuPause();
		public override bool Enter( WorldMap t )
		{
			return false;
		}
		
		/// <summary>
		/// Does nothing, so map input, buttons and the camera stay frozen while the achievement
		/// window is open.
		/// </summary>
		public override bool Execute( WorldMap t )
		{
			return true;
		}
		
		public override bool Exit( WorldMap t )
		{
			return true;
		}
	}
	
	
	private class MainMenuEdit : State<WorldMap>
	{
		public static MainMenuEdit Inst = new MainMenuEdit();
		public override bool Enter( WorldMap t )
		{
			// Shows the toolbar, description, thumbnail and confirm buttons, and hides the menu
			// buttons.
			t.ShowEditMode( true );
			
			t.ShowLevelButtons( false );
			
			return false;
		}
		
		public override bool Execute( WorldMap t )
		{
			t.UpdateEditMode();
			return true;
		}
		
		public override bool Exit( WorldMap t )
		{
			return true;
		}
	}
	public class MainMenuLoading : State<WorldMap>
	{
		public static MainMenuLoading Inst = new MainMenuLoading();
		public override bool Enter( WorldMap t )
		{
			// Spawns the fade object and gives it m_NextLevelName, so that name must be set before
			// SetState(MainMenuLoading.Inst). Execute does nothing further.
			GameObject go = (GameObject)Instantiate( t.m_FadeImage );
			t.m_Timer = 0.4f;
			FadeImage fd = go.GetComponent<FadeImage>();
			fd.m_NextLevelName = t.m_NextLevelName;
			return false;
		}
		
		public override bool Execute( WorldMap t )
		{
			return true;
		}
		
		public override bool Exit( WorldMap t )
		{
			return true;
		}
	}
	
}
