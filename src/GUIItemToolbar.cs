/*
 * Builds and drives the right-hand toolbar. Initialize lays out the background, one button per
 * equipped guard slot, the meat and gold counters and the life bar, and must run before the
 * setters or UpdateLifeBar, which use what it creates. Each tick, UpdateGUIButtonItems polls the
 * buttons through UpdateButtons, remembers the chosen slot in m_ActivGuardID and highlights it
 * through SetOnActiv, which also caches that button's guard prefab and its ActionBase in m_Guard.
 * CanCreateEntity then reports whether a slot is chosen and the last poll did not return -2.
 */
using UnityEngine;
using System.Collections;

public class GUIItemToolbar : MonoBehaviour {
	public static GUIItemToolbar Inst;

	public Texture	m_ToolbarImage;
	public GameObject m_GNumberPrefab;

	protected GNumber	m_GMeat;
	protected GNumber	m_GGold;
	
	public GameObject[] m_ButtonPrefabs;
	protected ArrayList m_Buttons = new ArrayList();

	internal int m_ActivGuardID = -1;
	private int m_ActivFocusID = -1;
	internal int m_ActivSmallID = -1;
	
	internal ActionBase m_Guard;
	internal int[]	m_ActivButtonID;
	
	public Texture[] m_LifeBarTexture;
	protected GUITexture[]	m_LifeBar;
	protected float			m_LifeBarLength;
	
	//activ button
	internal GUIButtonItem m_ActivButton;
	internal GameObject		 m_ActivGuardPrefab;
	protected float m_OffsetPos = 10f;
		
	private void Awake()
	{
		Inst = this;
	}	
	// Use this for initialization
	void Start () {
	}
	
	void OnDisable()
	{
		m_Buttons.Clear();
	}
	
	public int UpdateGUIButtonItems()
	{
		m_ActivFocusID = UpdateButtons();
		// Only a real slot index replaces the chosen guard; -1 and -2 leave it unchanged, so a
		// choice persists until ResetGUIButtonItems.
		if(m_ActivFocusID >= 0)
		{
			m_ActivGuardID = m_ActivFocusID;
		}

		if(m_ActivGuardID >= 0)
			SetOnActiv(m_ActivGuardID,true);
		
		return m_ActivFocusID;
	}
	
	public bool CanCreateEntity()
	{
		if(m_ActivGuardID >= 0 && m_ActivFocusID != -2)
		{
			return true;
		}
		return false;	
	}
	
	public void ResetGUIButtonItems()
	{
		if(m_ActivGuardID < 0)
			return;
	
		SetOnActiv(m_ActivGuardID,false);
		m_ActivGuardID = -1;
	}
	
	protected Vector2 m_currentPos;
	private float m_butwidth;
	private float m_butheight;
	
	public void Initialize()
	{
		// Fits the toolbar to the screen height but never enlarges it: a 600-high screen with an
		// 800-high image gives 0.75, and a 1200-high screen gives 1.
		float scale = (float)Screen.height / m_ToolbarImage.height;
		if(scale > 1)
			scale = 1;
		// Right-aligns the toolbar: with screen width 1024, image width 200 and scale 0.75, x is
		// 874.
		m_currentPos = new Vector2(Screen.width - m_ToolbarImage.width * scale*1,0);
		
		
		GameObject toolbar = Core.CreateGUITexture(m_ToolbarImage,scale,false);
		toolbar.transform.position = Camera.main.ScreenToViewportPoint(new Vector3(m_currentPos.x,m_currentPos.y,-1.0f));
		
		//调整每个按钮按钮到玩家选择的位置
		float posx = m_currentPos.x + m_ToolbarImage.width*scale*0.18f;
		// The first button starts at 0.895 of the scaled toolbar height, and each following one
		// sits 1.13 button heights lower.
		float posy = m_currentPos.y + m_ToolbarImage.height*scale*0.895f;
		for(int i=0;i<PlayerController.Inst.m_ActivGuardItem.Length;++i)
		{
			// Negative entries mark empty slots, which get no button; later buttons still keep
			// their slot index i as m_ID.
			if((int)PlayerController.Inst.m_ActivGuardItem[i] < 0)
				continue;
		
			GameObject buttonObject = (GameObject)Object.Instantiate(m_ButtonPrefabs[(int)PlayerController.Inst.m_ActivGuardItem[i]]);
			GUIButtonItem but = buttonObject.GetComponent<GUIButtonItem>();
			but.Ini();
			but.m_ID = i;
			but.SetScale(scale);
			but.SetScreenPosition(new Vector3(posx,posy,0));
			
			posy-=(but.m_height*1.13f);
			
			m_Buttons.Add(but);
		}
		
		//Meat
		float posx_t = m_currentPos.x + m_ToolbarImage.width*scale*0.6f;
		float posy_t = m_currentPos.y + m_ToolbarImage.height*scale*0.183f;
		Vector3 worldv1 = Camera.main.ScreenToViewportPoint(new Vector3(posx_t,posy_t,0));

		GameObject go = (GameObject)GameObject.Instantiate(m_GNumberPrefab,worldv1,Quaternion.identity);
		m_GMeat = go.GetComponent<GNumber>();
		m_GMeat.Ini(worldv1,PlayerController.Inst.m_Meat,false);
		
		//Gold
		posy_t = m_currentPos.y + m_ToolbarImage.height*scale*0.130f;
		worldv1 = Camera.main.ScreenToViewportPoint(new Vector3(posx_t,posy_t,0));
		
		go = (GameObject)GameObject.Instantiate(m_GNumberPrefab,worldv1,Quaternion.identity);
		m_GGold = go.GetComponent<GNumber>();
		m_GGold.Ini(worldv1,PlayerController.Inst.m_Gold,false);
		
		//找到LifeBar背景/血条位置
		Vector3 pos = new Vector3(m_currentPos.x + m_ToolbarImage.width*scale*0.7f , m_currentPos.y + m_ToolbarImage.height*scale*0.2f, 2);
		pos = Camera.main.ScreenToViewportPoint(pos);

		// Both textures sit at the same position, and only index 0 is resized later by
		// UpdateLifeBar.
		m_LifeBar = new GUITexture[2];
		for(int i=0;i<2;++i)
		{
			GameObject goinst = Core.CreateGUITexture(m_LifeBarTexture[i],scale,false);			
			goinst.transform.position = pos;
			if(goinst != null)
			{
				m_LifeBar[i] = goinst.GetComponent<GUITexture>();
			}
			if(i == 0)
			{
				m_LifeBarLength = m_LifeBar[i].pixelInset.height;
				//initial at the beginning
				UpdateLifeBar();
			}
		}
	}
	
	public void UpdateLifeBar()
	{
		float percent = PlayerController.Inst.m_Life / PlayerController.Inst.m_LifeMax;
		Rect inset = m_LifeBar[0].pixelInset;
		// The inset offset and negative height grow with missing life: a length of 100 at 75% life
		// gives y 25 and height -25, and at full life both are 0.
		m_LifeBar[0].pixelInset = new Rect(inset.x,m_LifeBarLength-m_LifeBarLength*percent,inset.width,-(m_LifeBarLength-m_LifeBarLength*percent));
	}
	
	public void SetMeatNumber(int meat)
	{
		m_GMeat.SetNumber(meat);
	}
	
	public void SetGoldNumber(int gold)
	{
		m_GGold.SetNumber(gold);
	}
	
	//update when gui toolbar logic called
	//activ gui button list
	//-1 means non, -2 means delete
	public virtual int UpdateButtons()
	{
		int smallid=-1;
		// Buttons the player cannot afford with current meat are disabled and their state is
		// ignored; among affordable ones, the last that reports a slot index or -2 wins.
		foreach(GUIButtonItem button in m_Buttons)
		{
			int state = button.UpdateState();
			if(PlayerController.Inst.m_Meat < button.m_Cost)
			{
				button.SetActiv(false);
			}
			else
			{
				button.SetActiv(true);
				
				if(state >= 0 || state == -2)
				{
					smallid = state;
				}
			}
		}
		return smallid;
	}
	
	/// <summary>
	/// Turns off the previously active button before switching, so at most one button is shown as
	/// active. butid is the slot index that a button keeps as m_ID.
	/// </summary>
	public virtual void SetOnActiv(int butid,bool isactiv)
	{
		if(m_ActivButton != null)
		{
			m_ActivButton.SetOnActiv(false);
		}
		
		
		foreach(GUIButtonItem but in m_Buttons)
		{
			if(but.m_ID == butid)
			{
				m_ActivButton = but;
				break;
			}
		}
		m_ActivGuardPrefab = m_ActivButton.m_GuardPrefab;
		m_Guard = m_ActivGuardPrefab.GetComponent<ActionBase>();
		m_ActivButton.SetOnActiv(isactiv);
	}
}
