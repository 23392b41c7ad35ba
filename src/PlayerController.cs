/*
 * Runs the player's side of a level as a singleton: in Battle state it turns mouse input into
 * placing guards, animals and attack objects, riding, item pickup and guard sale or upgrade menus;
 * in Edit state it moves item buttons between a toolbar and an item library. Awake restores saved
 * values and builds the toolbar, library, flash menu and screen buttons; Start places tile markers
 * and, when continuing, rebuilds saved guards and attacks. Each battle frame, UpdateControl gives
 * input to the system buttons first, then the optional small game, then the toolbar, then the
 * flash menu, and only then to the camera and world raycasts. These steps share the active button,
 * the creation type, the selected guard and the meat total, so a later step sees what an earlier
 * one set in the same frame.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Game/Singleton/PlayerController")]
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the newest instance. Code in this class also reads members through it, for
    /// example the meat check in UpdateButtons.
    /// </summary>
    public static PlayerController Inst = null;

    /// <summary>
    /// Chooses which loop Update runs (UpdateControl or UpdateEdit) and which parts of the UI are
    /// created and shown.
    /// </summary>
    public enum StateID
    {
        Battle,
        Edit,
    }
    /// <summary>
    /// What the active toolbar button places on release. NULL means nothing is being placed, so a
    /// drag moves the camera and a tap can select a guard.
    /// </summary>
    public enum CreationTYPEID
    {
        NULL,
        Guard,
        Ride,
        Attack,
        Animal,
        USEUP,
    }
    /// <summary>
    /// The order matches the indexes into m_FlashButtons: 0 is the sale button and 1 is the upgrade
    /// button in UpdateFlashButton.
    /// </summary>
    public enum FlashButtonID
    {
        SALE,
        UPGRADE,
    }

    public GUISkin          m_skin;
	public Texture          m_ItemLibImage;

	public Texture[]		m_Icons;
	protected GUITexture[]	m_GameIcons = new GUITexture[4];
	protected GUITexture    m_X2;
	
	protected GUITexture    m_ItemLibBackground;

	public GameObject[]		m_ButtonPrefabs;
	/// <summary>
	/// Toolbar item buttons in slot order. RemoveItemFromSlot depends on list index i matching slot
	/// i when it shifts buttons up.
	/// </summary>
	internal ArrayList		m_Buttons = new ArrayList();
	
	/// <summary>
	/// Buttons of the item library, created only in Edit state or on the world map.
	/// </summary>
	protected ArrayList		m_GuadItemButtonList = new ArrayList();

    public GameObject[]     m_FlashButtonObjs;
    protected ArrayList     m_FlashButtons = new ArrayList();
    /// <summary>
    /// Grows from 0 toward m_flashButtonScale while the flash menu is open, so the buttons pop in.
    /// HideAllFlashButtons sets it back to 0.
    /// </summary>
    private float           m_currentflashScale;
    private float m_flashButtonScale = 1.0f;

    public GameObject[]     m_ScreenButtonObjs;
    protected ArrayList     m_ScreenButtonList = new ArrayList();

	public Texture[]		m_LifeBarTexture;
	protected GUITexture[]  m_LifeBar;

	public Texture			m_ToolbarImageObj;
	protected GUITexture 	m_ToolbarImage;
	
	public Texture			m_ItemBoxEmptyPrefab;
	public Texture			m_ItemLibBackgroundLock;
	protected GUITexture[]	m_ItemBoxEmpties;
	
	public GameObject[]		m_SmallGameButtonPrefabs;
	protected GUIButton[]	m_SmallGameButtons;
	public Texture			m_SmallGameTexturePrefab;
	
	/// <summary>
	/// Sets the length of the small game arrays.
	/// </summary>
	protected int			m_SmallGamePillars = 1;

    public Transform        m_ShowLightPrefab;
    protected Transform     m_ShowLight;

    public GameObject m_PlayerArrowObj;
    public GameObject m_AttackArrowObj;
    /// <summary>
    /// Markers for placeable tiles, created in Start and shown or hidden by ShowPlayerArrows.
    /// </summary>
    public ArrayList m_PlayerArrows = new ArrayList();

	public GameObject       m_NumberObject;
	protected GNumber       m_GMeat;
	protected GNumber       m_GScore;
	protected GNumber       m_LifeNumber;
	protected GNumber       m_WaveNumber;
    protected GNumber       m_GGold;
    protected GNumber       m_UpgradeCost;
    public GameObject       m_AddMeatObj;

	public LayerMask        m_RayLayer_Ground;
	public LayerMask        m_RayLayer_Character;
	public LayerMask        m_RayLayer_Enemy;

    /// <summary>
    /// Layer mask for the placement raycast. UpdateControl picks it every frame from
    /// m_CreationType.
    /// </summary>
    protected LayerMask     m_RayLayer;

    public ActionBase.PlayerGroupID m_MyGroupID;
    
    protected CreationTYPEID m_CreationType = CreationTYPEID.NULL;
    
	/// <summary>
	/// Id the active toolbar button reported, or -1 when none is active. Id 11 limits attack
	/// placement to water tiles.
	/// </summary>
	internal int m_ActivGuardID = -1;
    /// <summary>
    /// Button id reported in this frame only. It is -1 on frames with no press, while
    /// m_ActivGuardID keeps the earlier selection.
    /// </summary>
    private int m_ActivFocusID = -1;
    public int          m_Meat = 200;
	public float        m_Life = 20;
	public float        m_LifeMax = 20;
	public float        m_SaleDiscount = 0.5f;
	
	internal int		m_Score = 0;
	internal int		m_SubPoint = 0;
	public int			m_Gold = 0;
    /// <summary>
    /// Overwritten in CreateToolBar with the button height plus an optional gap.
    /// </summary>
    internal float      m_slotHeight = 60.0f;
	
	protected float     m_LifeBarLength;

    public  StateID          m_State = StateID.Battle;
	internal ActionBase     m_SelectedGuard;

    protected Vector3		m_currentPos;

    internal GUIButtonItem  m_ActivButton = null;
	internal GameObject     m_ActivGuardPrefab = null;
	internal ActionBase     m_Guard;

    public bool             m_FreeCreate = false;
	public GameData.ItemMapID[]	m_ActivGuardItem;
	internal int            m_ItemCount;
	/// <summary>
	/// Eight screen positions for toolbar slots. Slot 0 is at the top and each later slot is one
	/// m_slotHeight lower.
	/// </summary>
	internal Vector3[]      m_Slot;
    /// <summary>
    /// Fifteen screen positions in the library grid, indexed by item id.
    /// </summary>
    internal Vector3[]      m_ItemLibSlots;
    /// <summary>
    /// Buttons removed from the toolbar that are still moving back to their library slot.
    /// UpdateEdit destroys each one when it arrives.
    /// </summary>
    protected ArrayList     m_TravelButtonList = new ArrayList();
    public GameData.KeyID[] m_Bonus;
    protected GameCamera    m_Camera;

    /// <summary>
    /// Kept between frames. On the release frame no new raycast runs, so the release handling uses
    /// the hit from the last frame the button was held.
    /// </summary>
    private RaycastHit      m_info;
    internal bool           m_IsTimeStop = false;
    /// <summary>
    /// Counts down only while the game state is MAIN, so pausing does not use up the time stop.
    /// </summary>
    protected float         m_TimeStopTimer = 5.0f;
    internal  AchievementTempData m_AData = new AchievementTempData();
    

    /// <summary>
    /// Screen width divided by 1024, capped at 1. For example, an 800-pixel-wide screen gives
    /// 0.78125.
    /// </summary>
    private float m_uiScale = 1.0f;
    /// <summary>
    /// Set on mouse down and cleared when the pointer moves while held. Guard selection needs it to
    /// be true, so a camera drag ending on a guard does not open the flash menu.
    /// </summary>
    private bool m_CanShowFlashMenu = true;
    /// <summary>
    /// Cleared when a flash button is pressed, so the next mouse release is used up instead of
    /// reaching the world.
    /// </summary>
    private bool m_CanRay = true;
    
    public bool DEBUG = false;
    public bool DEBUG_LV2 = false;
    public bool DEBUG_LV3 = false;

    /// <summary>
    /// In this mode toolbar buttons cost nothing and stay inactive until the small game activates
    /// one.
    /// </summary>
    public bool             m_ForcePlayMode = false;
    public bool             m_NightPlayMode = false;
    public float            m_NightPlayMeatChange = 0.5f;
    
    public bool             m_SnowPlayMode = false;

    /// <summary>
    /// Like force mode, arcade mode builds the toolbar from m_ActivGuardItem instead of saved data.
    /// </summary>
    public bool             m_ArcadePlayMode = false;
    
    public float            m_SmallGameTime = 0.3f;
    public float            m_SmallGamePieriodTime = 3.0f;
    /// <summary>
    /// Waiting time before the next small game run, reset to a random value between the period and
    /// twice the period.
    /// </summary>
    protected float			m_SmallGamePTimer = 3.0f;

    /// <summary>
    /// Loaded from the saved scores for the level and raised in OnGUI when the live score passes
    /// it.
    /// </summary>
    protected int           m_Hiscore;
    /// <summary>
    /// Last visibility passed to BattleModeShow, so repeated calls with the same value return
    /// early.
    /// </summary>
    private bool            m_battleshow = true;
    /// <summary>
    /// When true, Awake, Start and CreateToolBar restore meat, score, life, buttons, guards and
    /// attacks from GameData. OnDisable clears it.
    /// </summary>
    internal static bool    ISCONTINUE = false;

    /// <summary>
    /// The small game marker, which moves up and down beside the toolbar. m_PlayerState 0 is idle,
    /// 1 is running and 2 has hit a slot. m_PlayerDir 0 moves it up and 1 moves it down.
    /// </summary>
    public class SmallGamePlayer
    {
        public Transform    m_My;
        public int          m_PlayerDir;
        public int          m_PlayerState;
        public float        m_Bottom;
        public float        m_movSpeed = 0.3f;
        public float        m_costSpeed = 0.3f;

        public void ResetSpeed()
        {
            // Random speed between m_costSpeed and twice that value. For example, 0.3 gives a
            // speed from 0.3 to 0.6.
            m_movSpeed = m_costSpeed + m_costSpeed * Random.value;
        }
    }
    
    protected SmallGamePlayer[] m_SmallPlayers;

    private int m_activIndex = -1;

    /// <summary>
    /// Kill counters grouped by enemy kind and boss.
    /// </summary>
    public class AchievementTempData
    {
        public int MeleeKill;
        public int ArrowKill;
        public int BeastKill;
        public int WaterKill;
        public int GaintKill;

        public int TotalKilled;
        public int Fly3Killed;
        public int Boss1Killed;
        public int Boss2Killed;
        public int Boss3Killed;
    }

    void Awake()
    {
        // Assigned first because CreateToolBar reads m_ActivGuardItem through Inst.
        Inst = this;

        // GameData must be loaded before the high score, saved meat and gold below are read.
        if (!GameData.IsInitialized)
        {
            GameData.IniAllData();
        }

        if (m_State == StateID.Battle)
        {
            // LevelNum counts from 1, so level 1 reads index 0.
            m_Hiscore = GameData.HiScores[GameManager.LevelNum - 1];
        }

        if (ISCONTINUE)
        {
            m_Meat = GameData.Meat;
            m_Score = GameData.Score;
            m_Life = GameData.LevelLife;
        }
        m_Gold = GameData.Gold;

	    // Resets a 2x speed left over from the double-speed button in an earlier scene.
	    Time.timeScale = 1;
        m_SmallGamePTimer = (m_SmallGamePieriodTime) + (m_SmallGamePieriodTime * Random.value); 
            
            
        ActorManager controller = new ActorManager();
        controller.Initialize(m_MyGroupID);
        
        // The cap keeps UI elements from growing past their texture size on screens wider than
        // 1024 pixels.
        m_uiScale = Screen.width / 1024.0f;
        if (m_uiScale > 1.0f)
            m_uiScale = 1.0f;
        // The toolbar must be built first: CreateScreenButtons places its buttons using
        // m_currentPos, which CreateToolBar sets.
        CreateToolBar();
        CreateItemLib();
        CreateFlashButtons();
        CreateScreenButtons();
    }
    
    void Start()
    {
        m_Camera = Camera.main.GetComponent<GameCamera>();

        if (m_State == StateID.Battle)
        {
            // The outer index is used as world x and the inner one as world z. Each marker sits at
            // the tile center, slightly above the ground, so GetData(3, 7) gives a marker at (3.5,
            // 0.01, 7.5).
            for (int z = 0; z < (int)GWUtility.Instance.MapSizeX; z++)
            {
                for (int x = 0; x < (int)GWUtility.Instance.MapSizeZ; x++)
                {
                    GWUtility.MapData dat = GWUtility.Instance.GetData(z, x);
                    if (dat.fieldtype == GWUtility.MapData.FieldTypeID.GuardPosition ||
                        dat.fieldtype == GWUtility.MapData.FieldTypeID.CanNotStand ||
                        dat.fieldtype == GWUtility.MapData.FieldTypeID.CanNotStandWater
                        )
                    {
                        Vector3 pos = new Vector3(z + 0.5f, 0.01f, x + 0.5f);
                        GameObject gob = null;

                        if (dat.fieldtype == GWUtility.MapData.FieldTypeID.GuardPosition)
                        {
                            gob = (GameObject)Instantiate(m_PlayerArrowObj, pos, Quaternion.identity);
                        }
                        else if (dat.fieldtype == GWUtility.MapData.FieldTypeID.CanNotStand ||
                         dat.fieldtype == GWUtility.MapData.FieldTypeID.CanNotStandWater
                        )
                        {
                            gob = (GameObject)Instantiate(m_AttackArrowObj, pos, Quaternion.identity);
                        }
                        PlayerArrow arrow = gob.GetComponent<PlayerArrow>();
                        arrow.Ini();
                        // Markers start hidden. ShowPlayerArrows shows them only while a placement
                        // button is active.
                        arrow.Show(false);
                        m_PlayerArrows.Add(arrow);
                    }
                }
            }
        }
        
        // Highlight that previews the target tile during placement, hidden until the pointer is
        // held over a valid tile.
        m_ShowLight = (Transform)GameObject.Instantiate(m_ShowLightPrefab);
        m_ShowLight.renderer.enabled = false;
        
        if (ISCONTINUE)
        {
            // Rebuilds saved guards. The toolbar button prefab for each item id holds the guard
            // prefab to create.
            for (int i = 0; i < GameData.ActivBattleGuardCount; i++)
            {
                int itemid = (int)GameData.ActivBattleGuards[i].itemid;
                float x = GameData.ActivBattleGuards[i].tx;
                float y = GameData.ActivBattleGuards[i].ty;
                float z = GameData.ActivBattleGuards[i].tz;
    
				GameObject creatObj = (GameObject)GameObject.Instantiate(m_ButtonPrefabs[itemid].GetComponent<GUIButtonItem>().m_GuardPrefab, new Vector3(x, y, z), Quaternion.Euler(0, GameData.ActivBattleGuards[i].roty, 0 ));
                
                ActionBase _ActionBase = creatObj.GetComponent<ActionBase>();
                _ActionBase.m_Transform =_ActionBase.transform;
                _ActionBase.SetGroup (m_MyGroupID);
                
                _ActionBase.m_weakCounter = GameData.ActivBattleGuards[i].weakcounter;
                
                _ActionBase.m_sleepEffects.m_IsSleep = GameData.ActivBattleGuards[i].isSleep;
                _ActionBase.m_sleepEffects.m_sleepTimer = GameData.ActivBattleGuards[i].sleepTimer;
                
                // Saved levels start at 1, so a level 3 guard is upgraded twice.
                if (GameData.ActivBattleGuards[i].level > 1)
                    _ActionBase.UpgradLevel(GameData.ActivBattleGuards[i].level - 1);
            }
            // Rebuilds saved attack objects with the lifetime they had left.
            for (int i = 0; i < GameData.ActivBattleAttackCount; i++)
            {
                int itemid = (int)GameData.ActivBattleAttacks[i].itemid;
                float x = GameData.ActivBattleAttacks[i].tx;
                float y = GameData.ActivBattleAttacks[i].ty;
                float z = GameData.ActivBattleAttacks[i].tz;

                GameObject bobj = (GameObject)GameObject.Instantiate(m_ButtonPrefabs[itemid].GetComponent<GUIButtonItem>().m_GuardPrefab, new Vector3(x, y, z), Quaternion.identity);
                AttackObject aobj = bobj.GetComponent<AttackObject>();
                aobj.m_Transform =aobj.transform;
                aobj.Initialize(new Vector3(x, y, z), null, m_MyGroupID);
                aobj.m_LifeTime = GameData.ActivBattleAttacks[i].m_timer;
            }
        }
    }
    
    /// <summary>
    /// Hiding affects every marker. Showing affects only markers whose TYPEID equals typeid and
    /// whose tile passes the placement rules for the current creation type.
    /// </summary>
    protected void ShowPlayerArrows(bool isshow, int typeid)
    {
        foreach (PlayerArrow pos in m_PlayerArrows)
        {
            if (isshow == false)
            {
                
                pos.Show(isshow);
                continue;
            }
            
            GWUtility.MapData mData = GWUtility.Instance.GetData(pos.X, pos.Z);
            
            if (mData == null)
                continue;
            
            if (pos.TYPEID != typeid)
                continue;
            
            // Guard markers show only on tiles with no actor. For an Animal, the tile also needs a
            // BeastMaster somewhere in the 3x3 block around it.
            if (typeid == 0)
            {
                if (mData.actor == null)
                {
                    if (m_CreationType == CreationTYPEID.Animal)
                    {
                        int cnx = pos.X;
                        int cnz = pos.Z;
                        bool taming = false;
                        // Checks the tile and its eight neighbours. GetData returns null for tiles
                        // off the map, and those are skipped.
                        for (int x1 = cnx - 1; x1 < cnx + 2; x1++)
                        {
                            for (int z1 = cnz - 1; z1 < cnz + 2; z1++)
                            {
                                GWUtility.MapData mData1 = GWUtility.Instance.GetData(x1, z1);
                                if (mData1 == null)
                                    continue;
                                if (mData1.actor == null)
                                    continue;
                                if (((ActionBase)mData1.actor).m_SoldierType != GameData.ItemMapID.BeastMaster)
                                    continue;
                                taming = true;
                                break;
                            }
                            if (taming == true)
                                break;
                        }
                        if (taming == false)
                            continue;
                    }
                    pos.Show(isshow);
                }
            }
            else if (typeid == 1)
            {
                if (mData.m_hasItem == true)
                    continue;

                if (mData.fieldtype == GWUtility.MapData.FieldTypeID.CanNotStandWater && m_ActivGuardID == 11)
                {
                    pos.Show(isshow);
                    continue;
                }

                if (mData.fieldtype != GWUtility.MapData.FieldTypeID.CanNotStand &&
                    mData.fieldtype != GWUtility.MapData.FieldTypeID.CanNotStandWater)
                    continue;

                if (m_ActivGuardID != 11)
                    pos.Show(isshow);
            }
        }
    }
    
    void OnDisable()
    {
        // Leaving the scene undoes the double speed and ends the continue mode, so the next scene
        // starts fresh.
        Time.timeScale = 1;
        ISCONTINUE = false;
    }
    
    void Update()
    {
		if (m_State == StateID.Battle)
		{
            if (GameManager.Inst.m_State.IsState(GameManager.FINISH.Instance))
            {
                if (m_Meat > 0)
                {
                    // After the level finishes, leftover meat is drained every frame and turned
                    // into score. The step is 10 above 300 meat, 5 above 200, 1 for the single
                    // last meat and 2 otherwise. Each meat unit is worth 3 points. Example: 350
                    // meat becomes 340 and the score gains 30.
                    int rem = 2;
                    if (m_Meat < 2)
                        rem = 1;
                    else if (m_Meat > 300)
                    {
                        rem = 10;
                    }
                    else if (m_Meat > 200)
                    {
                        rem = 5;
                    }
                    
                    int cost = m_Meat - rem;
                    if (cost < 0)
                        cost = 0;
                    SetMeat(cost);
                    
                    if (m_Meat >= 0)
                        UpdateScore(rem * 3);
                }
            }
			// Runs in every battle state. UpdateControl itself hides the UI outside MAIN and
			// returns before handling input.
			UpdateControl();
			if (m_IsTimeStop == true)
			{
				// Time.deltaTime is scaled, so at 2x speed the time stop also runs out twice as
				// fast in real time.
				if (GameManager.Inst.m_State.IsState(GameManager.MAIN.Instance) == true)
				{
					if (m_TimeStopTimer > 0)
						m_TimeStopTimer -= Time.deltaTime;
					
					if (m_TimeStopTimer <= 0)
					{
						m_IsTimeStop = false;
					}
				}
			}
        }
        else if (m_State == StateID.Edit)
        {
            UpdateEdit();
        }
	}
    
    
    void OnGUI()
    {
        GUI.skin = m_skin;

        if (m_State == StateID.Battle)
        {
            int wa = BattleManager.Inst.m_CurrentWave;
            int wt = BattleManager.Inst.m_TotalWaveCout;
            if (wa == 0)
                wa = 1;

            float scale = m_uiScale;
            // The HUD is never drawn below half size, even on screens narrower than 512 pixels.
            if (scale < 0.5f)
                scale = 0.5f;

            // Draws only while playing or paused, or when GameManager asks for the UI to be shown
            // in other states.
            if (!GameManager.Inst.m_State.IsState(GameManager.MAIN.Instance) &&
                !GameManager.Inst.m_State.IsState(GameManager.PAUSE.Instance) &&
                !GameManager.Inst.m_ShowUI
                )
            {
                return;
            }

            // Four icons drawn at fixed screen fractions along the top: the high score icon at the
            // left, the others at 25%, 50% and 70% of the width.
            GUI.DrawTexture(new Rect(5, 1, m_Icons[1].width*scale, m_Icons[1].height*scale), m_Icons[1], ScaleMode.ScaleToFit);
            if (m_Hiscore < m_Score)
            {
                m_Hiscore = m_Score;
            }
            GUI.Label(new Rect(5, (m_Icons[1].height + 2)*scale, 200, 50), "Hiscore " + m_Hiscore.ToString(), "SmallText");

			GUI.DrawTexture(new Rect(Screen.width*0.25f, 1, m_Icons[0].width*scale,m_Icons[0].height*scale), m_Icons[0], ScaleMode.ScaleToFit);
			GUI.DrawTexture(new Rect(Screen.width*0.50f, 1, m_Icons[2].width*scale, m_Icons[2].height*scale), m_Icons[2], ScaleMode.ScaleToFit);
			GUI.DrawTexture(new Rect(Screen.width*0.70f, 1, m_Icons[3].width*scale,m_Icons[3].height*scale), m_Icons[3], ScaleMode.ScaleToFit);
            int area = (GameManager.LevelNum) / 9 + 1;
            int num = ((GameManager.LevelNum) - 8*(area-1))%9;
            GUI.color = new Color(1, 1, 0.8f);
            GUI.Label(new Rect(Screen.width * 0.475f, Screen.height - 25, 200, 50), GameManager.LevelNum.ToString(), "NumberText");
            GUI.color = new Color(1, 1, 1);
        }
	}


	public void SetTimeStop(bool isstop, float stoptime)
	{
		m_IsTimeStop = isstop;
		m_TimeStopTimer = stoptime;
	}

	protected void BattleModeShow(bool isshow)
	{
        // The caller sets m_battleshow after this call, so this check is what skips the work on
        // repeated frames.
        if (m_battleshow == isshow)
            return;

		m_ToolbarImage.enabled = isshow;
        m_X2.enabled = isshow;
        // The speed marker is shown only while the x2 speed is on.
        if (Time.timeScale < 1.9f)
            m_X2.enabled = false;

		m_GMeat.Show(isshow);
		m_LifeNumber.Show(isshow);
		m_GScore.Show(isshow);
		m_WaveNumber.Show(isshow);
		
		foreach (GUIButtonItem b in m_Buttons)
		{
			b.Show(isshow);
		}
        foreach (GUIButton b in m_ScreenButtonList)
        {
            b.Show(isshow);
        }
		for (int i = 0; i < m_ItemBoxEmpties.Length; i++)
		{
			m_ItemBoxEmpties[i].enabled = isshow;
		}
	}
    
    /// <summary>
    /// Toggles every HUD element, including the library and the small game. In Edit state the meat
    /// counter and screen buttons stay hidden even when isshow is true.
    /// </summary>
    public void Show(bool isshow)
    {
        m_ToolbarImage.enabled = isshow;
		for (int i = 0; i < m_ItemBoxEmpties.Length; i++)
		{
			m_ItemBoxEmpties[i].enabled = isshow;
		}

        m_X2.enabled = isshow;
        if (Time.timeScale < 1.5f)
            m_X2.enabled = false;

		m_GMeat.Show(isshow);
		m_LifeNumber.Show(isshow);
		m_GScore.Show(isshow);
		m_WaveNumber.Show(isshow);
		
		foreach (GUIButtonItem b in m_Buttons)
		{
			b.Show(isshow);
		}
        m_ItemLibBackground.enabled = isshow;
        ShowSmallGame(isshow);
        foreach (GUIButton b in m_GuadItemButtonList)
        {
            b.Show(isshow);
        }
        if (m_State == StateID.Edit)
        {
            m_GMeat.Show(false);
            foreach (GUIButton b in m_ScreenButtonList)
            {
                b.Show(false);
            }
        }
    }

    /// <summary>
    /// Toggles only the toolbar image, its item buttons and the small game. The slot boxes and
    /// counters are not changed.
    /// </summary>
    public void ShowToolBar(bool isshow)
    {
        m_ToolbarImage.enabled = isshow;
        
        foreach (GUIButtonItem b in m_Buttons)
        {
            b.Show(isshow);
        }
        ShowSmallGame(isshow);
    }
    
    

    
	public void UpdateControl()
    {
        // In FINISH, GAMEOVER and READY the battle HUD is hidden unless GameManager sets m_ShowUI.
        // In every other state it is shown.
        if (GameManager.IsState(GameManager.FINISH.Instance) ||
            GameManager.IsState(GameManager.GAMEOVER.Instance) ||
            GameManager.IsState(GameManager.READY.Instance)
            )
        {
            if (GameManager.Inst.m_ShowUI == false)
            {
                BattleModeShow(false);
                ShowSmallGame(false);
                m_battleshow = false;
                HideAllFlashButtons();
            }
        }
        else
        {
            BattleModeShow(true);
            ShowSmallGame(true);
            m_battleshow = true;
        }
        
        // Input is handled only while the game state is MAIN.
        if (GameManager.IsState(GameManager.MAIN.Instance) == false)
            return;
        // A screen button press this frame stops all further input handling.
        int butArea = UpdateSystemButtons();
        if (butArea >= 0)
            return;
        
        if (m_ForcePlayMode == true)
        {
            // Returns 1 only on the frame a new run starts, and that frame's input is dropped.
            int smallArea = UpdateSmallGame();
            if (smallArea > 0)
                return;
        }
        
        
        Vector3 mousepos = new Vector3();
        bool mouseup_1 = false;
        bool mousedo = false;
        bool mousedown = false;
        float cX = 0f;
        float cY = 0f;
		cX = Input.GetAxis("Mouse X");
		cY = Input.GetAxis("Mouse Y");
        mouseup_1 = Input.GetMouseButtonUp(0);
        mousedo = Input.GetMouseButton(0);
        mousedown = Input.GetMouseButtonDown(0);
        mousepos = Input.mousePosition;

        if (mousedown)
        {
            m_CanShowFlashMenu = true;
        }
        // A release after a flash button press is used up here, so it cannot also select or place
        // anything.
        if (mouseup_1 == true)
        {
            if (m_CanRay == false)
            {
                m_CanRay = true;
                return;
            }
        }
        
        // Sets m_ActivGuardID and the creation type through SetOnActiv. Any toolbar press closes
        // the flash menu.
        int area = UpdateGUIButtonItems();
        if (area >= 0)
        {
            HideAllFlashButtons();
        }
        // A button reporting id 16 adds 20 meat and clears the activation at once instead of
        // starting a placement.
        if (area == 16)
        {
            UpdateMeat(null, 20);
            if (m_ForcePlayMode == true)
            {
                m_ActivButton.SetOnActiv(false);
                m_ActivButton.SetActiv(false);
                ResetSmallGame();
                ShowSmallGame(true);
            }
            ResetGUIButtonItems();
        }
        
        // Clicks on the toolbar image never reach the world.
        if (m_ToolbarImage.HitTest(mousepos))
            return;

        // The flash menu only receives input when a guard is selected and nothing is being placed.
        // Results of 0 or more, or -3, count as handled.
        if (m_CreationType == CreationTYPEID.NULL && m_SelectedGuard != null)
        {
            int flashArea = UpdateFlashButton();
            if (flashArea >= 0 || flashArea == -3)
            {
                m_CanRay = false;
                if (m_SelectedGuard != null)
                {
                    m_SelectedGuard.SetSelect(false);
                }
                return;
            }
        }
        
        
        // With nothing being placed, a held drag moves the camera and cancels the flash menu for
        // this press, and rays hit characters so a tap can select a guard.
        if (m_CreationType == CreationTYPEID.NULL)
        {
            m_Camera.Control(mousedo, cX, cY);
            if (mousedo == true)
            {
                if (cX != 0 || cY != 0)
                {
                    HideAllFlashButtons();
                    m_CanShowFlashMenu = false;
                }
            }
            m_RayLayer = m_RayLayer_Character;
        }
        else
        {
            HideAllFlashButtons();
            
            if (m_CreationType == CreationTYPEID.Guard || m_CreationType == CreationTYPEID.Animal)
            {
                m_RayLayer = m_RayLayer_Ground;
            }
            else if (m_CreationType == CreationTYPEID.Ride)
            {
                m_RayLayer = m_RayLayer_Character;
            }
            else if (m_CreationType == CreationTYPEID.Attack)
            {
                m_RayLayer = m_RayLayer_Ground;
                // Stone can also hit enemies, so it can be dropped straight onto an enemy.
                if (m_ActivButton.m_ItemID == GameData.ItemMapID.Stone)
                    m_RayLayer = m_RayLayer_Enemy | m_RayLayer_Ground;
            }
        }
        
        // While the button is held, the ray only moves the preview highlight. Placing happens on
        // release.
        if (!mouseup_1 && mousedo)
        {
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(mousepos.x, mousepos.y, mousepos.z));
            bool isHit = Physics.Raycast(ray, out m_info, 1000, m_RayLayer);
            
            float dstX = m_info.point.x;
            float dstZ = m_info.point.z;
            if (isHit == true)
            {
                if (m_CreationType == CreationTYPEID.Guard || m_CreationType == CreationTYPEID.Animal || m_CreationType == CreationTYPEID.Attack)
                {
                    GWUtility.MapData mData = GWUtility.Instance.GetData(dstX, dstZ);
                    bool isblocked = GWUtility.Instance.IsBlocked(dstX, dstZ, 0);

                    if (m_CreationType == CreationTYPEID.Guard &&
                        mData != null && mData.actor == null && mData.fieldtype == GWUtility.MapData.FieldTypeID.GuardPosition)
                    {
                        m_ShowLight.renderer.enabled = true;
                        // Snapped to the tile center. For example, a hit at (3.7, 5.2) places the
                        // light at (3.5, 0, 5.5).
                        m_ShowLight.position = new Vector3((int)(dstX) + 0.5f, 0, (int)dstZ + 0.5f);
                    }
                    else if (m_CreationType == CreationTYPEID.Attack && mData != null && mData.m_hasItem == false &&
                        (mData.fieldtype == GWUtility.MapData.FieldTypeID.CanNotStand ||
                         mData.fieldtype == GWUtility.MapData.FieldTypeID.CanNotStandWater))
                    {
                        if (m_ActivGuardID == 11 &&
                            mData.fieldtype != GWUtility.MapData.FieldTypeID.CanNotStandWater)
                        {
                            m_ShowLight.renderer.enabled = false;
                        }
                        else
                        {
                            m_ShowLight.renderer.enabled = true;
                            // Over an enemy, the preview follows the enemy's exact position
                            // instead of a tile center.
                            if (m_info.collider.gameObject.tag.CompareTo("Enemy") == 0)
                            {
                                dstX = m_info.collider.transform.position.x;
                                dstZ = m_info.collider.transform.position.z;
                                m_ShowLight.position = new Vector3(dstX, 0, dstZ);
                            }
                            else
                            {
                                m_ShowLight.position = new Vector3((int)(dstX) + 0.5f, 0, (int)dstZ + 0.5f);
                            }
                        }
                    }
                    else if (m_CreationType == CreationTYPEID.Animal &&
                        mData != null && mData.actor == null && mData.fieldtype == GWUtility.MapData.FieldTypeID.GuardPosition)
                    {
                        // An Animal preview shows only when a BeastMaster stands within one tile
                        // in any direction.
                        int cnx = (int)dstX;
                        int cnz = (int)dstZ;
                        bool taming = false;
                        for (int x = cnx - 1; x < cnx + 2; x++)
                        {
                            for (int z = cnz - 1; z < cnz + 2; z++)
                            {
                                GWUtility.MapData mData1 = GWUtility.Instance.GetData(x, z);
                                if (mData1 == null)
                                    continue;
                                if (mData1.actor == null)
                                    continue;
                                if (((ActionBase)mData1.actor).m_SoldierType != GameData.ItemMapID.BeastMaster)
                                    continue;
                                
                                taming = true;
                                break;
                            }
                            if (taming == true)
                                break;
                        }
                        if (taming == true)
                        {
                            m_ShowLight.renderer.enabled = true;
                            m_ShowLight.position = new Vector3((int)(dstX) + 0.5f, 0, (int)dstZ + 0.5f);
                        }
                    }
                    else
                    {
                        m_ShowLight.renderer.enabled = false;
                    }
                }
            }
        }
        else
        {
            m_ShowLight.renderer.enabled = false;
        }

        // Everything after this runs only on the release frame.
        if (mouseup_1 == false)
            return;
        
        // A release that ends a camera drag does not count as a tap.
        if (m_CreationType == CreationTYPEID.NULL && (cX != 0 || cY != 0))
            return;
        
        //Mouse up
        float dstx = m_info.point.x;
        float dstz = m_info.point.z;
        if (m_info.collider != null)
        {
            // A tap on an enemy targets the enemy's own position.
            if (m_info.collider.gameObject.tag.CompareTo("Enemy") == 0)
            {
                dstx = m_info.collider.transform.position.x;
                dstz = m_info.collider.transform.position.z;

            }
            if (m_info.collider.gameObject.tag.CompareTo("Item") == 0)
            {
                ItemBase ib = m_info.collider.gameObject.GetComponent<ItemBase>();
                ib.Excute();
            }
            //Ground to Create Soldier;
            else if (m_info.collider.gameObject.tag.CompareTo("Plane") == 0)
            {
                // Guard and Animal placement on the ground.
                if (m_CreationType == CreationTYPEID.Guard || m_CreationType == CreationTYPEID.Animal)
                {
                    GWUtility.MapData mData = GWUtility.Instance.GetData(dstx, dstz);
                    bool isblocked = GWUtility.Instance.IsBlocked(dstx, dstz, 0);

                    {
                        bool guardcreated = false;
                        if (mData != null)
                        {
                            // m_FreeCreate allows any tile that is not blocked. Otherwise only
                            // GuardPosition tiles are allowed.
                            if ((isblocked == false && m_FreeCreate == true) ||
                                 mData.fieldtype == GWUtility.MapData.FieldTypeID.GuardPosition)
                            {
                                bool f = true;
                                if (m_CreationType == CreationTYPEID.Animal)
                                {
                                    f = false;
                                    for (int x = (int)dstx - 1; x < (int)dstx + 2; x++)
                                    {
                                        for (int z = (int)dstz - 1; z < (int)dstz + 2; z++)
                                        {
                                            GWUtility.MapData mData1 = GWUtility.Instance.GetData(x, z);
                                            if (mData1 == null)
                                                continue;
                                            if (mData1.actor == null)
                                                continue;
                                            if (((ActionBase)mData1.actor).m_SoldierType != GameData.ItemMapID.BeastMaster)
                                                continue;
                                            
                                            f = true;
                                            break;
                                        }
                                        if (f == true)
                                            break;
                                    }
                                }
                                // A guard is placed only if the tile is free, not CanNotStand,
                                // passes the Animal BeastMaster check, and the player has enough
                                // meat for the button.
                                if (f == true && mData.fieldtype != GWUtility.MapData.FieldTypeID.CanNotStand && mData.actor == null && m_Meat >= m_ActivButton.m_Cost)
                                {
                                    Vector3 newpos = GWUtility.Instance.GetTilePos(dstx, dstz);
                                    Vector3 pntr = new Vector3(0, 0, 0);
                                    float dstpntr = 0;
                                    // Finds the nearest spawner. dstpntr 0 means none has been
                                    // found yet. If no spawner exists, the guard faces the world
                                    // origin.
                                    for (int ci = 0; ci < BattleManager.Inst.m_Spawners.Length; ci++)
                                    {
                                        if (BattleManager.Inst.m_Spawners[ci] == null)
                                            continue;

                                        float tdst = Vector3.Distance(newpos, BattleManager.Inst.m_Spawners[ci].transform.position);
                                        if (tdst < dstpntr || dstpntr == 0)
                                        {
                                            pntr = BattleManager.Inst.m_Spawners[ci].transform.position;
                                            dstpntr = tdst;
                                        }
                                    }
                                    pntr.y = 0;
                                    float rot = Core.PolarAngle2D(newpos, pntr);
                                    GameObject guardobj = (GameObject)GameObject.Instantiate(m_ActivGuardPrefab, newpos, Quaternion.Euler(0, rot, 0));
                                    ActionBase act = guardobj.GetComponent<ActionBase>();
                                    act.SetGroup(m_MyGroupID);
                                    m_Meat -= m_ActivButton.m_Cost;
                                    m_GMeat.SetNumber(m_Meat);
                                    // Buttons that can freeze go on cooldown after each use.
                                    if (m_ActivButton.m_CanFreeze == true)
                                        m_ActivButton.SetFreeze(true);
                                    // In force mode each placement uses up the small game
                                    // activation and starts the marker again.
                                    if (m_ForcePlayMode == true)
                                    {
                                        m_ActivButton.SetOnActiv(false);
                                        m_ActivButton.SetActiv(false);
                                        ResetSmallGame();
                                        ShowSmallGame(true);
                                    }
                                    ResetGUIButtonItems();
                                    guardcreated = true;
                                }
                            }
                        }
                        // A failed placement still ends the placement mode.
                        if (guardcreated == false)
                        {
                            ResetGUIButtonItems();
                        }
                    }
                }
            }
            if (m_info.collider.gameObject.tag.CompareTo("Plane") == 0 || m_info.collider.gameObject.tag.CompareTo("Enemy") == 0)
            {
                // Attack placement uses the same tile rules as the markers: no item on the tile,
                // CanNotStand or water only, water only for id 11, and enough meat.
                if (m_CreationType == CreationTYPEID.Attack)
                {
                    GWUtility.MapData mData = GWUtility.Instance.GetData(dstx, dstz);

                    if (mData == null || mData.m_hasItem == true ||
                        (mData.fieldtype != GWUtility.MapData.FieldTypeID.CanNotStand &&
                            mData.fieldtype != GWUtility.MapData.FieldTypeID.CanNotStandWater) || m_Meat < m_ActivButton.m_Cost)
                    {
                        ResetGUIButtonItems();
                    }
                    else if (mData.fieldtype != GWUtility.MapData.FieldTypeID.CanNotStandWater &&
                                m_ActivGuardID == 11)
                    {
                        ResetGUIButtonItems();
                    }
                    else
                    {
                        // On the ground the attack snaps to the tile center. On an enemy it uses
                        // the raw hit point.
                        Vector3 newpos = new Vector3((int)(m_info.point.x) + 0.5f, 0, (int)m_info.point.z + 0.5f);
                        if (m_info.collider.gameObject.tag.CompareTo("Enemy") == 0)
                        {
                            newpos = new Vector3(m_info.point.x, 0, m_info.point.z);
                        }
                        GameObject atkobj = (GameObject)GameObject.Instantiate(m_ActivGuardPrefab, newpos, Quaternion.identity);
                        AttackObject atko = atkobj.GetComponent<AttackObject>();
                        atko.Initialize(newpos, null, m_MyGroupID);
                        m_Meat -= m_ActivButton.m_Cost;
                        m_GMeat.SetNumber(m_Meat);
                        if (m_ActivButton.m_CanFreeze == true)
                            m_ActivButton.SetFreeze(true);
                        if (m_ForcePlayMode == true)
                        {
                            m_ActivButton.SetOnActiv(false);
                            m_ActivButton.SetActiv(false);
                            ResetSmallGame();
                            ShowSmallGame(true);
                        }
                        ResetGUIButtonItems();
                    }
                }
            }
            //Ride
            if (m_info.collider.gameObject.tag.CompareTo("Guards") == 0 && m_CreationType == CreationTYPEID.Ride)
            {
                ActionBase act = m_info.collider.gameObject.GetComponent<ActionBase>();
                if (act.m_SoldierType == GameData.ItemMapID.BeastMaster && act.m_RideID == ActionBase.RIDEID.NULL)
                {
                    act.SetRideType(m_ActivButton.m_Data);
                    m_Meat -= m_ActivButton.m_Cost;
                    m_GMeat.SetNumber(m_Meat);
                    ResetGUIButtonItems();
                }
            }
            else if (m_info.collider.gameObject.tag.CompareTo("Guards") == 0 && m_CanShowFlashMenu == true)
            {
                ResetGUIButtonItems();
                ActionBase ag = m_info.collider.gameObject.GetComponent<ActionBase>();

                if (m_SelectedGuard != null)
                {
                    m_SelectedGuard.SetSelect(false);
                }
                m_SelectedGuard = ag.SetSelect(true);
                ShowFlashButton(1, true);
                Vector3 dpos = m_SelectedGuard.m_Transform.position;
                // Anchors the menu one unit above the guard's feet.
                dpos.y += 1;
                Vector3 screenpos = Camera.main.WorldToScreenPoint(dpos);
                Vector3 buttpos = screenpos;

                buttpos.x -= Screen.width * 0.12f;
                buttpos.z = -2;
                SetFlashButtonPosition(1, buttpos);
                if (m_SelectedGuard.CanUpgrade() == false)
                {
                    SetFlashButtonActiv(1, false);
                }

                // The upgrade cost label sits a quarter of a button width right of the upgrade
                // button and one button height lower, since screen y grows upward. It is hidden
                // once the guard is at max level.
                float swt = ((GUIButton)m_FlashButtons[1]).m_ButtonSkin[0].width * m_uiScale;
                float sht = ((GUIButton)m_FlashButtons[1]).m_ButtonSkin[0].height * m_uiScale;
                buttpos.x += (swt) * 0.25f;
                buttpos.y -= sht;
                buttpos.z = -2;
                m_UpgradeCost.SetScreenPosition(buttpos);
                if (m_SelectedGuard.m_Lv < m_SelectedGuard.m_LvMax)
                {
                    m_UpgradeCost.Show(true);
                    m_UpgradeCost.SetNumber(m_SelectedGuard.GetUpgrade());
                }
                else
                {
                    m_UpgradeCost.Show(false);
                }
                Vector3 dpos1 = screenpos;
                dpos1.x += Screen.width * 0.12f;
                dpos1.z = -2;
                ShowFlashButton(0, true);
                SetFlashButtonPosition(0, dpos1);
            }
        }
        
        // A tap that does not hit a guard drops the selection, closes the flash menu and shows the
        // toolbar again.
        if (m_info.collider == null || m_info.collider.gameObject.tag.CompareTo("Guards") != 0)
        {
            if (m_SelectedGuard != null)
            {
                m_SelectedGuard.SetSelect(false);
                m_SelectedGuard = null;
                HideAllFlashButtons();
                ShowToolBar(true);
            }
        }


	}
	
    
    
    public void UpdateEdit()
    {
        int id_sel = -1;
        // Until EditableSoldier is unlocked, toolbar buttons are inactive and the library stays
        // hidden.
        if (GameData.IsUnlockKey(GameData.KeyID.EditableSoldier) == false)
        {
            foreach (GUIButtonItem b in m_Buttons)
            {
                b.SetActiv(false);
            }
            foreach (GUIButtonItem b in m_GuadItemButtonList)
            {
                b.Show(false);
            }
            return;
        }
        //travel motion;
        GameData.ItemMapID currentmapid = GameData.ItemMapID.Melee;
        // Handles at most one arrival per frame: the button is removed from the list being
        // enumerated, and the break avoids an ArrayList enumeration error.
        foreach (GUIButtonItem b in m_TravelButtonList)
        {
            if (b.MoveToTargetPos() == true)
            {
                foreach (GUIButtonItem c in m_GuadItemButtonList)
                {
                    if (c.m_ItemID == b.m_ItemID)
                    {
                        c.SetActiv(true);
                        break;
                    }
                }
                b.DestroyMe();
                m_TravelButtonList.Remove(b);
                break;
            }
        }
        // Each library entry that matches a toolbar button is kept inactive, so one item cannot be
        // in two slots. A toolbar button pressed this frame is removed from the toolbar.
        foreach (GUIButtonItem b in m_Buttons)
        {
            int sel = b.UpdateState();
            bool traveled = b.MoveToTargetPos();

            foreach (GUIButtonItem c in m_GuadItemButtonList)
            {
                if (c.m_ItemID == b.m_ItemID)
                {
                    c.SetActiv(false);
                }
            }
            if (sel >= 0)
            {
                id_sel = sel;
                currentmapid = b.m_ItemID;
            }
        }
        
        if (id_sel >= 0)
        {
            RemoveItemFromSlot(currentmapid);
            return;
        }
        
        Vector3         actiPos = new Vector3();
        // If several library buttons report a press, the last one wins, and its position is where
        // the new toolbar button starts.
        foreach (GUIButtonItem b in m_GuadItemButtonList)
        {
            int sel = b.UpdateState();
            if (sel >= 0)
            {
                actiPos = b.m_transform.position;
                id_sel = sel;
            }
        }


        GameData.ItemMapID      iditemSel = GameData.ItemMapID.Melee;
        // A library item is added only while free toolbar slots remain.
        if (id_sel >= 0 && GameData.ActivGuardItemCount < GameData.MaxActivItemSlot)
        {
            foreach (GUIButtonItem b in m_GuadItemButtonList)
            {
                if (b.m_ID == id_sel)
                {
                    b.SetActiv(false);
                    iditemSel = b.m_ItemID;
                    break;
                }
            }
            Inst.AddNewItemToSlot(iditemSel, actiPos);
        }
    }

    private int UpdateSystemButtons()
    {
        int id_sel = -1;
        foreach (GUIButton b in m_ScreenButtonList)
        {
            int sel = b.UpdateState();
            if (sel >= 0)
            {
                id_sel = sel;
            }
        }

        // Returns -1 when nothing was pressed, so UpdateControl goes on handling input.
        if (id_sel < 0)
            return id_sel;

        if (id_sel == 0)
        {
            GameManager.Inst.m_State.SetState(GameManager.PAUSE.Instance);
        }
        else if (id_sel == 1)
        {
            // Index 1 switches between normal and double speed and keeps the x2 marker and button
            // highlight in step.
            if (Time.timeScale < 2)
            {
                Time.timeScale = 2;
                m_X2.enabled = true;
                ((GUIButton)m_ScreenButtonList[1]).SetOnActiv(true);
            }
            else
            {
                Time.timeScale = 1;
                m_X2.enabled = false;
                ((GUIButton)m_ScreenButtonList[1]).SetOnActiv(false);
            }
        }
        if (id_sel == 2)
        {
            m_Camera.ChangeCameraMode();
        }
        return id_sel;
    }
    
    private int UpdateFlashButton()
    {
        int id_sel = -1;
        
        foreach (GUIButton b in m_FlashButtons)
        {
            int sel = b.UpdateState();
            b.SetScale(m_currentflashScale);
            if (sel >= 0 || sel == -3)
            {
                id_sel = sel;
            }
        }
        
        // Adds 5 per second of game time, so the menu reaches full size 1.0 after 0.2 seconds.
        if (m_currentflashScale < m_flashButtonScale)
        {
            m_currentflashScale += Time.deltaTime * 5;
            if (m_currentflashScale > m_flashButtonScale)
                m_currentflashScale = m_flashButtonScale;
        }
        
        // Refreshed every frame, so the upgrade button turns on or off as CanUpgrade changes, for
        // example when meat changes.
        if (m_SelectedGuard != null)
        {
            if (m_SelectedGuard.CanUpgrade() == false)
            {
                SetFlashButtonActiv(1, false);
            }
            else
            {
                SetFlashButtonActiv(1, true);
            }
        }
        
        if (id_sel == 0)
        {
            if (m_SelectedGuard != null)
            {
                // Sells and then destroys the selected guard.
                int cost = m_SelectedGuard.Sale();
                m_SelectedGuard.DestroyMe();
            }
            
        }
        else if (id_sel == 1)
        {
            if (m_SelectedGuard.CanUpgrade() == true)
            {
                if (m_SelectedGuard != null)
                {
                    // The upgrade price is taken before the level rises, and it is charged as
                    // negative meat through UpdateMeat.
                    int cost = m_SelectedGuard.GetUpgrade();
                    UpdateMeat(null, -cost);
                    m_SelectedGuard.UpgradLevel(1);
                }
            }
        }
        if (id_sel >= 0 || id_sel == -3)
        {
            HideAllFlashButtons();
        }
        return id_sel;
    }
    
    private void CreateToolBar()
    {
        
		// Screen height divided by 768, capped at 1. For example, a 600-pixel-high screen gives
		// 0.78125.
		float pscale = Screen.height / 768.0f;
		if (pscale > 1.0f)
			pscale = 1.0f;

        // The toolbar's left edge is its own width away from the right screen edge, at screen y 0.
        m_currentPos = new Vector2(Screen.width - (m_ToolbarImageObj.width * pscale) * 1.0f, 0);
		GameObject toolbarimageobj = Core.CreateGUITexture(m_ToolbarImageObj, pscale, false);
		toolbarimageobj.transform.position = Camera.main.ScreenToViewportPoint(new Vector3(m_currentPos.x, m_currentPos.y, -1));
		m_ToolbarImage = toolbarimageobj.GetComponent<GUITexture>();
		
		float buttonscale = m_uiScale;
		if (buttonscale < 0.5f)
			buttonscale = 0.5f;
        float wguard = m_ButtonPrefabs[0].GetComponent<GUIButtonItem>().m_ButtonSkin[0].width * buttonscale;
		
		// Centers the button column in the toolbar: the toolbar's middle minus 0.48 of a button
		// width.
		float x = m_currentPos.x + (m_ToolbarImageObj.width * pscale) * 0.50f - (wguard) * 0.48f;
        // Slot 0 starts near the top of the toolbar image, at 87.9% of its height, or 85% when
        // buttons are larger than half size.
        float y = m_currentPos.y + (m_ToolbarImageObj.height * pscale) * 0.879f;
        if (buttonscale > 0.5f)
			y = m_currentPos.y + (m_ToolbarImageObj.height * pscale) * 0.85f;

        m_Slot = new Vector3[8];
        m_slotHeight = m_ButtonPrefabs[0].GetComponent<GUIButtonItem>().m_ButtonSkin[0].height * buttonscale;
		float gscl = Screen.width / Screen.height;
	    // An 8-pixel gap at this scale is added only if eight slots with the gap still fit on
	    // screen. For example, a 64-pixel button at scale 1 gives (64 + 8) × 8 = 576, which fits
	    // 768, so m_slotHeight becomes 72.
	    if ( (m_slotHeight + (8 * buttonscale)) * 8 > Screen.height)
	    {
            m_slotHeight += 0 * buttonscale;
        }
        else
        {
            m_slotHeight += 8 * buttonscale;
        }

        m_ItemCount = GameData.ActivGuardItemCount;
        int actCount = GameData.MaxActivItemSlot;
        // Force mode, arcade mode and play without loaded GameData take the toolbar items from the
        // inspector list.
        if (m_ForcePlayMode == true || m_ArcadePlayMode == true || GameData.IsInitialized == false)
        {
            m_ItemCount = m_ActivGuardItem.Length;
            actCount = m_ActivGuardItem.Length;
        }

        
        // When continuing, the saved battle buttons decide the count. In normal mode they are also
        // copied back into GameData's active item list.
        if (ISCONTINUE)
        {
            m_ItemCount = GameData.ActivButtonCount;
            if (m_ForcePlayMode == false && m_ArcadePlayMode == false)
            {
                for (int i = 0; i < m_ItemCount; i++)
                {
                    GameData.ActivGuardItemCount = m_ItemCount;
                    GameData.ActivGuardItems[i] = GameData.ActivBattleButtons[i].itemid;
                }
            }
        }

		m_ItemBoxEmpties = new GUITexture[8];
		for (int i = 0; i < 8; i++)
		{
			m_Slot[i] = new Vector3(x, y, 5.0f);
            // Slots up to MaxActivItemSlot get an empty box, and the rest get the locked texture.
            if (i < GameData.MaxActivItemSlot)
			    m_ItemBoxEmpties[i] = Core.CreateGUITexture(m_ItemBoxEmptyPrefab, m_uiScale, false).GetComponent<GUITexture>();
            else
                m_ItemBoxEmpties[i] = Core.CreateGUITexture(m_ItemLibBackgroundLock, m_uiScale, false).GetComponent<GUITexture>();
            Vector3 z = m_Slot[i];
            // The box sits slightly behind the button, which is placed at z 5.
            z.z -= 0.2f;
			m_ItemBoxEmpties[i].transform.position = Camera.main.ScreenToViewportPoint(z);

			y -= m_slotHeight;
		}
		
        
        
		for (int i = 0; i < m_ItemCount; i++)
        {
			GameObject guardSelectorObj;
            // The item id for each button comes from saved battle buttons, the inspector list or
            // GameData, in the same order as the count above.
            if (ISCONTINUE)
            {
                guardSelectorObj = (GameObject)GameObject.Instantiate(m_ButtonPrefabs[(int)GameData.ActivBattleButtons[i].itemid]);
            }
            else if (GameData.IsInitialized == false || m_ForcePlayMode == true || m_ArcadePlayMode == true)
            {
                guardSelectorObj = (GameObject)GameObject.Instantiate(m_ButtonPrefabs[(int)Inst.m_ActivGuardItem[i]]);
            }
            else
            {
                guardSelectorObj = (GameObject)GameObject.Instantiate(m_ButtonPrefabs[(int)GameData.ActivGuardItems[i]]);
            }
			GUIButtonItem gbutton = guardSelectorObj.GetComponent<GUIButtonItem>();
            gbutton.Ini();
			gbutton.m_index = i;
            // Buttons in the editor or on the world map never go on cooldown.
            if (m_State == StateID.Edit ||
                Application.loadedLevelName.CompareTo("WorldMap") == 0)
            {
                gbutton.m_CanFreeze = false;
                gbutton.m_IsFreeze = false;
            }
            else if (m_ForcePlayMode == true)
            {
                gbutton.m_CanFreeze = false;
                gbutton.m_IsFreeze = false;
                gbutton.m_Cost = 0;
                gbutton.SetActiv(false);
                
            }
            gbutton.SetScale(buttonscale);
            // Target and position are the same, so the button does not move at start.
            gbutton.SetScreenTargetPos(m_Slot[i]);
            gbutton.SetScreenPosition(m_Slot[i]);
            gbutton.CreateTimerSkin();
            
            if (ISCONTINUE)
            {
                if (GameData.ActivBattleButtons[i].isFreeze == true)
                    gbutton.SetFreeze(true);
                else
                    gbutton.SetFreeze(false);
                gbutton.SetFreezeTimer(GameData.ActivBattleButtons[i].m_timer);
            }
            m_Buttons.Add(gbutton);


        }
        float scale = m_uiScale;
        // Counter labels are shown at scale 0.8 when m_uiScale is below 0.8, and at full size
        // otherwise.
        if (scale < 0.8f)
            scale = 0.8f;
        else
            scale = 1.0f;


        float px = Screen.width * 0.76f;
        float py = Screen.height - 24 * scale;
        Vector3 dtmp = Camera.main.ScreenToViewportPoint(new Vector3(px, py, 0));
        // Counters sit at fixed viewport positions along y 0.96: meat at 0.78, life at 0.60, wave
        // at 0.34 and score at 0.1.
        dtmp.x = 0.78f;
        dtmp.y = 0.96f;
        m_GMeat = ((GameObject)GameObject.Instantiate(m_NumberObject, dtmp, Quaternion.identity)).GetComponent<GNumber>();
        m_GMeat.Ini(dtmp, m_Meat, false);
        m_GMeat.SetScale(scale);
        
        dtmp.x = 0.60f;
        m_LifeNumber = ((GameObject)GameObject.Instantiate(m_NumberObject, dtmp, Quaternion.identity)).GetComponent<GNumber>();
        m_LifeNumber.Ini(dtmp, (int)m_Life, false);
        m_LifeNumber.SetScale(scale);
        dtmp.x = 0.34f;
        m_WaveNumber = ((GameObject)GameObject.Instantiate(m_NumberObject, dtmp, Quaternion.identity)).GetComponent<GNumber>();
        m_WaveNumber.Ini(dtmp, 0, false);
        m_WaveNumber.SetScale(scale);

        dtmp.x = 0.1f;
        m_GScore = ((GameObject)GameObject.Instantiate(m_NumberObject, dtmp, Quaternion.identity)).GetComponent<GNumber>();
        m_GScore.Ini(dtmp, m_Score, false);
        m_GScore.SetScale(scale);

		// The small game is built only in force mode.
		if (m_ForcePlayMode == false)
			return;

		m_SmallGameButtons = new GUIButton[m_SmallGamePillars];
		m_SmallGameButtons[0] = GUIButton.CreateButton(m_SmallGameButtonPrefabs[0], new Vector3(0.85f, 0, 0));
		for (int i = 0; i < m_SmallGamePillars; i++)
		{
			m_SmallGameButtons[i].SetScale(pscale);
		}
		m_SmallPlayers = new SmallGamePlayer[m_SmallGamePillars];

		for (int i = 0; i < m_SmallGamePillars; i++)
		{
			m_SmallPlayers[i] = new SmallGamePlayer();
			m_SmallPlayers[i].m_My = Core.CreateGUITexture(m_SmallGameTexturePrefab, m_uiScale, true).transform;
		}
		
		// The marker starts at a random viewport height from m_ItemCount/8 to 1. For example, 4
		// items gives a range from 0.5 to 1.
		m_SmallPlayers[0].m_My.position = new Vector3(0.88f, Random.Range(m_ItemCount / 8.0f, 1), 1);
		m_SmallPlayers[0].m_movSpeed = m_SmallGameTime;
		m_SmallPlayers[0].m_costSpeed = m_SmallGameTime;
		// The marker's lowest point is the last used slot, so it only moves over filled slots.
		m_SmallPlayers[0].m_Bottom = Camera.main.ScreenToViewportPoint(m_Slot[m_ItemCount - 1]).y;
    }

    public void UpdateWave()
    {
        int wa = BattleManager.Inst.m_CurrentWave;
        int wt = BattleManager.Inst.m_TotalWaveCout;
        // Before the first wave the label shows 1 instead of 0, for example "1/10".
        if (wa == 0)
            wa = 1;
        
        m_WaveNumber.SetStringNumber(wa.ToString() + "/" + wt.ToString());
    }
    
    public void CreateItemLib()
    {
        // The library exists only in Edit state or on the world map scene.
        if (m_State != StateID.Edit &&
            Application.loadedLevelName.CompareTo("WorldMap") != 0)
            return;

        float scl = m_uiScale;
        if (scl < 0.5f)
            scl = 0.5f;

        float wguard = m_ButtonPrefabs[0].GetComponent<GUIButtonItem>().m_ButtonSkin[0].width * scl + 30 * scl;
        float hguard = m_ButtonPrefabs[0].GetComponent<GUIButtonItem>().m_ButtonSkin[0].height * scl + 15 * scl;
        
        
        float x = 80 * scl;
        float y = 20 * scl;
        // The grid wraps after ycount positions in a row, so it has three rows of five.
        int xcount = 3; int ycount = 5;
        m_ItemLibSlots = new Vector3[xcount * ycount];
        
        
        GameObject obj = Core.CreateGUITexture(m_ItemLibImage, scl, false);

        m_ItemLibBackground = obj.GetComponent<GUITexture>();
        obj.transform.position = Camera.main.ScreenToViewportPoint(new Vector3(x, y, 0));
        float sx = 71 * scl;
        float sy = 130 * scl;
        float pnx = x + sx;
        // The first slot is 71 units right of and 130 units below the top-left of the background
        // image. Columns are 125.5 units apart and rows are one button height plus 15 units apart,
        // all times scl.
        float pny = y + m_ItemLibImage.height * scl - sy;
        int ctnyobj = 0;
        int ctnxobj = 0;
        for (int i = 0; i < (xcount*ycount); i++)
        {
            Vector3 libslot = new Vector3(pnx, pny, 5);
            m_ItemLibSlots[i] = libslot;
            ctnxobj++;
            if (ctnxobj < ycount)
            {
                pnx += 125.5f * scl;
            }
            else
            { 
                pnx = x + sx;
                pny -= hguard;
                ctnxobj = 0;
                ctnyobj++;
            }
        }
        
        // Creates one library button for each of the 15 item prefabs whose GameData flag is not 0,
        // placed at the slot that matches its item id.
        for (int i = 0; i < 15; i++)
        {
            if (GameData.AllGuardItems[i] == 0)
                continue;
            GameObject act = (GameObject)GameObject.Instantiate(m_ButtonPrefabs[i]);
            GUIButtonItem but = act.GetComponent<GUIButtonItem>();
            but.m_IsFreeze = false;
            but.m_CanFreeze = false;
            but.Ini();
            but.SetScale(scl);
            but.SetScreenPosition(m_ItemLibSlots[(int)but.m_ItemID]);
            m_GuadItemButtonList.Add(but);
        }
        
        // On the world map in Battle state the library is built but starts hidden.
        if (m_State == StateID.Battle)
        {
            m_ItemLibBackground.enabled = false;
            foreach (GUIButton but in m_GuadItemButtonList)
            {
                but.Show(false);
            }
        }
    }

    private int UpdateGUIButtonItems()
    {
        m_ActivFocusID = UpdateButtons();
        if (m_ActivFocusID >= 0)
        {
            // A frame with no press keeps the earlier selection.
            m_ActivGuardID = m_ActivFocusID;
        }


        // SetOnActiv runs every frame while a button is active, so the tile markers are worked out
        // again as the map changes.
        if (m_ActivGuardID >= 0)
        {
            SetOnActiv(m_ActivGuardID, true);
        }
        return m_ActivFocusID;
    }

    protected int UpdateSmallGame()
    {
        int smallgameOn = -1;
        // When a running marker has stopped, find the slot band it stopped in. If it stopped on no
        // slot, the run is reset.
        if (m_SmallPlayers[0].m_PlayerState == 1 && m_SmallPlayers[0].m_movSpeed == 0)
        {
            int id_activ = -1;
            float scale = m_uiScale;
            if (scale < 0.5f)
                scale = 0.5f;
            // Band height is the button height, plus an 8-unit gap when the scale is above 0.6.
            float hguard = m_ButtonPrefabs[0].GetComponent<GUIButtonItem>().m_ButtonSkin[0].height * scale;
            if (scale <= 0.6f)
            {
                hguard += 0 * scale;
            }
            else
            {
                hguard += 8 * scale;
            }
            for (int i = 0; i < m_ItemCount; i++)
            {
                float low = m_Slot[i].y;
                float high = low + hguard;
                // The top slot's band reaches the top of the screen.
                if (i == 0)
                {
                    high = Screen.height;
                }
                if (Camera.main.ViewportToScreenPoint(m_SmallPlayers[0].m_My.position).y >= low)
                {
                    if (Camera.main.ViewportToScreenPoint(m_SmallPlayers[0].m_My.position).y <= high)
                    {
                        // Landing on the button with id 15 counts as a miss.
                        if (((GUIButton)m_Buttons[i]).m_ID == 15)
						{
                            break;
						}

                        id_activ = i;
                        ((GUIButton)m_Buttons[i]).SetActiv(true);
                        GameManager.Inst.PlayActivShot();
                        m_SmallPlayers[0].m_PlayerState = 2;
                        break;
                    }
                }
            }
            if (id_activ < 0)
                ResetSmallGame();
        }
		
		for (int i = 0; i < m_SmallGamePillars; i++)
		{
			if (m_SmallPlayers[i].m_PlayerState == 1 && m_SmallPlayers[i].m_movSpeed > 0)
			{
				// While running, speed drops by at least 0.5 per second. A marker at speed 0.3
				// stops after 0.6 seconds. An idle marker keeps its speed and keeps moving.
				float speed = m_SmallPlayers[i].m_movSpeed;
				if (speed < 0.5f)
					speed = 0.5f;
				m_SmallPlayers[i].m_movSpeed -= Time.deltaTime * speed;
				if (m_SmallPlayers[i].m_movSpeed <= 0)
				{
					m_SmallPlayers[i].m_movSpeed = 0;
				}
			}
			if (m_SmallPlayers[i].m_movSpeed > 0)
			{
				if (m_SmallPlayers[i].m_PlayerDir == 0)
				{
					Vector3 p = m_SmallPlayers[i].m_My.position;
					p.y += m_SmallPlayers[i].m_movSpeed * Time.deltaTime;
					// The marker bounces between viewport y 0.98 and m_Bottom.
					if (p.y > 0.98f)
					{
						m_SmallPlayers[i].m_PlayerDir = 1;
						p.y = 0.98f;
					}
					m_SmallPlayers[i].m_My.position = p;
				}
				else if (m_SmallPlayers[i].m_PlayerDir == 1)
				{
					Vector3 p = m_SmallPlayers[i].m_My.position;
					p.y -= m_SmallPlayers[i].m_movSpeed * Time.deltaTime;
					if (p.y <= m_SmallPlayers[i].m_Bottom)
					{
						m_SmallPlayers[i].m_PlayerDir = 0;
						p.y= m_SmallPlayers[i].m_Bottom;
					}
					m_SmallPlayers[i].m_My.position = p;
				}
			}
		}

        // The period timer counts only while the marker is idle. After a hit (state 2) no new run
        // starts until ResetSmallGame.
        if (m_SmallPlayers[0].m_PlayerState < 1)
        {
            if (m_SmallGamePTimer > 0)
            {
                m_SmallGamePTimer -= Time.deltaTime;
                if (m_SmallGamePTimer <= 0)
                {
                    m_SmallGamePTimer = m_SmallGamePieriodTime + (m_SmallGamePieriodTime * Random.value);
                    smallgameOn = 1;
                }
            }
        }

		if (smallgameOn >= 0)
		{
			m_SmallPlayers[0].m_PlayerState = 1;
		}
        return smallgameOn;
    }

    protected void ShowSmallGame(bool isshow)
    {
        if (m_ForcePlayMode == false)
            return;
        
		// The first marker's visibility stands for all of them, so repeated calls return early.
		if (m_SmallPlayers[0].m_My.guiTexture.enabled == isshow)
			return;
		for (int i = 0; i < m_SmallGamePillars; i++)
		{
			m_SmallPlayers[i].m_My.guiTexture.enabled = isshow;
			m_SmallGameButtons[i].Show(isshow);
		}
    }
    
    protected void ResetSmallGame()
    {
        if (m_ForcePlayMode == false)
            return;

		for (int i = 0; i < m_SmallGamePillars; i++)
		{
			// Back to idle with a new random speed. The period timer is not reset.
			m_SmallPlayers[i].m_PlayerState = 0;
			m_SmallPlayers[i].ResetSpeed();
		}
    }
        
	public virtual int UpdateButtons()
	{
		int id_sel = -1;
		m_activIndex = -1;
		foreach (GUIButtonItem b in m_Buttons)
		{
			int sel = b.UpdateState();
            // Buttons the player cannot afford are disabled and ignore presses. In force mode
            // affordable buttons are not enabled here, since only the small game enables them.
            if (Inst.m_Meat < b.m_Cost)
            {
                b.SetActiv(false);
            }
            else
            {
                if (m_ForcePlayMode == false)
                  b.SetActiv(true);
                if (sel >= 0)
                {
                    id_sel = sel;
                    // The slot index of the pressed button, which SetOnActiv uses to find
                    // m_ActivButton. It is reset to -1 every frame.
                    m_activIndex = b.m_index;
                }
            }
		}
		return id_sel;
	}
	
	public void ResetGUIButtonItems()
	{
		if (m_ActivGuardID < 0)
			return;
        SetOnActiv(m_ActivGuardID, false);
        m_ActivGuardID = -1;
	}
	
	public virtual void SetOnActiv(int butid, bool isactiv)
	{
        if (m_ActivButton != null)
        {
            m_ActivButton.SetOnActiv(false);
        }

		// Id 15 restarts the small game instead of changing the placement mode.
		if (butid == 15)
		{
			ResetSmallGame();
			return;
		}

		// Only matches on the frame a button was pressed. On other frames m_activIndex is -1 and
		// m_ActivButton keeps the earlier button.
		foreach (GUIButtonItem b in m_Buttons)
		{
			if (m_activIndex == b.m_index)
			{
				m_ActivButton = b;
				break;
			}
		}
        ShowPlayerArrows(false, 0);

		if (isactiv == true)
		{
			// Each creation type shows its own tile markers: guard markers for Guard and Animal,
			// attack markers for Attack. Ride sets no prefab, because riding uses an existing
			// guard.
			m_CreationType = m_ActivButton.m_Creationtype;
			if (m_CreationType == CreationTYPEID.Guard)
			{
                ShowPlayerArrows(true, 0);
				m_ActivGuardPrefab = m_ActivButton.m_GuardPrefab;
				m_Guard = m_ActivGuardPrefab.GetComponent<ActionBase>();
			}
			else if (m_CreationType == CreationTYPEID.Animal)
			{
                ShowPlayerArrows(true, 0);
				m_ActivGuardPrefab = m_ActivButton.m_GuardPrefab;
				m_Guard = m_ActivGuardPrefab.GetComponent<ActionBase>();
			}
			else if (m_CreationType == CreationTYPEID.Attack)
			{
                ShowPlayerArrows(true, 1);
				m_ActivGuardPrefab = m_ActivButton.m_GuardPrefab;
			}
		}
		else
		{
			m_ActivGuardPrefab = null;
			m_Guard = null;
            if (m_CreationType == CreationTYPEID.Guard || m_CreationType == CreationTYPEID.Animal)
            {
                ShowPlayerArrows(false, 0);
            }
			m_CreationType = CreationTYPEID.NULL;
		}
		m_ActivButton.SetOnActiv(isactiv);
	}
    
    private void CreateFlashButtons()
    {
        for (int i = 0; i < m_FlashButtonObjs.Length; i++)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(m_FlashButtonObjs[i]);
            GUIButton gbtn = obj.GetComponent<GUIButton>();
            gbtn.Show(false);
            gbtn.m_CenterAlign = true;
            
            // On very small screens the flash buttons and their cost label are shrunk to 0.7.
            if (m_uiScale < 0.5f)
            {
                m_flashButtonScale = 0.7f;
                gbtn.SetScale(m_flashButtonScale);
            }
            m_FlashButtons.Add(gbtn);
        }
        GameObject gobj = (GameObject)GameObject.Instantiate(m_NumberObject);
        m_UpgradeCost = gobj.GetComponent<GNumber>();
        m_UpgradeCost.Ini(new Vector3(), 0, true);
        m_UpgradeCost.Show(false);
        m_UpgradeCost.SetScale(m_flashButtonScale);
    }

    private void ShowFlashButton(int i, bool isshow)
    {
        ((GUIButton)m_FlashButtons[i]).Show(isshow);
    }

    private void HideAllFlashButtons()
    {
        // Sets the pop-in size back to 0 for the next opening, and switches each button back on
        // for the next guard.
        m_currentflashScale = 0;
        foreach (GUIButton i in m_FlashButtons)
        {
            i.Show(false);
            i.SetScale(m_currentflashScale);
            i.SetActiv(true);
        }
        m_UpgradeCost.Show(false);

        // Removes the guard's highlight but keeps m_SelectedGuard. UpdateControl clears that
        // reference itself.
        if (m_SelectedGuard != null)
        {
            m_SelectedGuard.SetSelect(false);
        }

        return;
    }

    private void SetFlashButtonPosition(int i, Vector3 screenpos)
    {
        ((GUIButton)m_FlashButtons[i]).SetScreenPosition(screenpos);
    }

    private void SetFlashButtonActiv(int i, bool activ)
    {
        ((GUIButton)m_FlashButtons[i]).SetActiv(activ);
    }

    private void CreateScreenButtons()
    {
        for (int i = 0; i < m_ScreenButtonObjs.Length; i++)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(m_ScreenButtonObjs[i]);
            GUIButton gbtn = obj.GetComponent<GUIButton>();
            gbtn.Ini();
            // Index 0 is pause, 1 is double speed and 2 is camera mode, matching
            // UpdateSystemButtons. They sit in a row at x 20, 120 and 220 times m_uiScale.
            if (i == 0)
            {
                gbtn.SetScreenPosition(new Vector3(20 * m_uiScale, m_currentPos.y + (12.5f * m_uiScale), 2));
                gbtn.SetScale(m_uiScale);

            }
            else if (i == 1)
            {
                float x = Screen.width * 0.5f;
                float y = (gbtn.m_ButtonSkin[0].height * m_uiScale) * 1.3f;
                gbtn.SetScreenPosition(new Vector3(120 * m_uiScale, m_currentPos.y + (12.5f * m_uiScale), 0));
                gbtn.SetScale(m_uiScale);
            }
            else if (i == 2)
            {
                float x = Screen.width * 0.5f;
                float y = (gbtn.m_ButtonSkin[0].height * m_uiScale) * 1.3f;
                gbtn.SetScreenPosition(new Vector3(220 * m_uiScale, m_currentPos.y + (12.5f * m_uiScale), 0));
                gbtn.SetScale(m_uiScale);
            }
            m_ScreenButtonList.Add(gbtn);
        }
        
        // The x2 marker sits near the bottom-left in viewport space and is hidden until double
        // speed is turned on.
        GameObject gm = Core.CreateGUITexture(m_Icons[4], 1, false);
        m_X2 = gm.GetComponent<GUITexture>();
        m_X2.transform.position = new Vector3(0.15f, 0.001f, 2);
        m_X2.enabled = false;
    }

    public void SetDamage(float damage)
    {
        // Ignores damage once life has reached 0, so game over is set only once.
        if (m_Life <= 0)
            return;

        // Costs 5 points per unit of damage, truncated to an integer. For example, 1.5 damage
        // costs 7 points.
        UpdateScore(-(int)(damage * 5));
        m_Life -= damage;
        // Life is clamped at 0 and the game state moves to GAMEOVER.
        if (m_Life <= 0)
        {
            m_Life = 0;
            GameManager.SetState(GameManager.GAMEOVER.Instance);
        }

        UpdateLifeBar();
    }


    public void UpdateMeat(ActorBase actor, int meat)
    {
		// Also used with a negative amount to charge upgrades. A floating "+amount" hint appears
		// above the actor only when one is given.
		m_Meat += meat;
        m_GMeat.SetNumber(m_Meat);
        if (actor == null)
            return;
		GameObject gMeat = (GameObject)GameObject.Instantiate(m_AddMeatObj, actor.m_Transform.position, Quaternion.identity);
		GHint gh = gMeat.GetComponent<GHint>();
		Vector3 pos = actor.m_Transform.position;
		pos.y++;
		gh.Initialize("+" + meat.ToString(), pos , new Vector3(255, 255, 0), 25);
    }

    public void SetMeat(int meat)
    {
        m_Meat = meat;
        m_GMeat.SetNumber(m_Meat);
    }

    public void UpdateScore(int point)
    {
        m_Score += point;
        m_GScore.SetStringNumber(m_Score.ToString());
    }

    public Vector3 GetNextSlotPosition()
    {
        int of = m_ActivGuardItem.Length;
        // The slot right after the inspector's item list. Valid only while that list has fewer
        // than eight entries.
        return m_Slot[of];
    }

    public void AddNewItemToSlot(GameData.ItemMapID itemid, Vector3 startpos)
    {
        if (GameData.ActivGuardItemCount >= GameData.MaxActivItemSlot)
            return;

        float scl = m_uiScale;
        if (scl < 0.5f)
            scl = 0.5f;

        // The new button starts at the library button's position, converted from viewport to
        // screen, and moves to the next free slot.
        Vector3 nPos = m_Slot[m_ItemCount];
        GameObject guardSelectorObj = (GameObject)GameObject.Instantiate(m_ButtonPrefabs[(int)itemid]);
        GUIButtonItem gbutton = guardSelectorObj.GetComponent<GUIButtonItem>();
        gbutton.Ini();
        gbutton.SetScale(scl);
        gbutton.SetScreenPosition(Camera.main.ViewportToScreenPoint(startpos));

        gbutton.SetScreenTargetPos(nPos);
        if (m_State == StateID.Edit ||
                Application.loadedLevelName.CompareTo("WorldMap") == 0)
        {
            gbutton.m_CanFreeze = false;
            gbutton.m_IsFreeze = false;
        }
        m_Buttons.Add(gbutton);
        m_ItemCount++;
        // The new item is also stored in GameData's active list, so it lasts beyond this scene.
        GameData.ActivGuardItems[GameData.ActivGuardItemCount] = itemid;
        GameData.ActivGuardItemCount++;

    }


    public void RemoveItemFromSlot(GameData.ItemMapID itemid)
    {
        if (m_ItemCount <= 0 || (int)itemid < 0)
            return;

        // id ends as the list index of the first button with that item. That button moves back to
        // its library slot.
        int id = 0;
        foreach (GUIButtonItem b in m_Buttons)
        {
            if (b.m_ItemID == itemid)
            {
                GUIButtonItem gb = b;
                gb.SetPosition(gb.m_transform.position);
                gb.SetScreenTargetPos(m_ItemLibSlots[gb.m_ID]);
                m_Buttons.Remove(b);
                m_TravelButtonList.Add(gb);

                break;
            }
            id++;
        }
        // Each later button snaps to its old slot and then moves one slot up. For example,
        // removing index 1 of 4 moves the old slots 2 and 3 up to 1 and 2, and GameData's list is
        // shifted the same way.
        for (int i = id + 1; i < m_ItemCount; i++)
        {
            ((GUIButtonItem)m_Buttons[i - 1]).SetScreenPosition(m_Slot[i]);
            ((GUIButtonItem)m_Buttons[i - 1]).SetScreenTargetPos(m_Slot[i - 1]);
            GameData.ActivGuardItems[i - 1] = GameData.ActivGuardItems[i];

        }
        m_ItemCount--;
        GameData.ActivGuardItemCount--;
    }
	    
    public void UpdateLifeBar()
    {
		// Shows life truncated to an integer, so 19.6 shows as 19.
		m_LifeNumber.SetNumber((int)m_Life);
    }
    
    public void LifeBarShow(bool isshow)
    {
    }

    void OnDrawGizmos()
    {
        // Marks the controller's position with an icon in the Unity editor scene view.
        Gizmos.DrawIcon(transform.position, ("System.tif"));
    }
}
