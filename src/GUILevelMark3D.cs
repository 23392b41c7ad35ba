/*
 * Places a world-map level marker. It hides its own renderer, spawns one model per state (indexed
 * by StateID), registers itself in WorldMap's list and, for unlocked levels, lays out three star
 * icons; SetState and Show switch which model renders.
 */
using UnityEngine;

public class GUILevelMark3D : MonoBehaviour {

	public GameObject[] m_ModelPrefabs;
	protected GameObject[] m_Models;
	protected Renderer[] m_renders;
	
	public GameObject[] m_StarTextures;
	
	public enum StateID
	{
		Normal = 0,
		Highlight  = 1,
		Activate = 2,
		OnActivate =3,
	}
	public GUILevelMark3D.StateID m_stateID;
	
	public Texture[] m_EnemyType;
	public Texture m_SmallMap;
	
	public int m_Meat;
	public int m_ID;
	public string m_info=string.Empty;
	
	public bool m_IsShow = true;
	
	private Transform m_transform;
	// Use this for initialization
	void Awake () {
		
	}
	
	void Start () {
		name = "Level Mark " + m_ID;
		GetComponent<Renderer>().enabled = false;
		
		m_transform = transform;
		
		//创建等级图标
		m_Models = new GameObject[m_ModelPrefabs.Length];
		m_renders = new Renderer[m_ModelPrefabs.Length];
		for(int i=0;i<m_ModelPrefabs.Length;++i)
		{
			m_Models[i] = (GameObject)GameObject.Instantiate(m_ModelPrefabs[i],m_transform.position,Quaternion.identity);
			m_Models[i].transform.eulerAngles = new Vector3(0,180,0);
			m_renders[i] = m_Models[i].GetComponent<Renderer>();
			// m_ID is 1-based. All models stay hidden when m_ID-1 exceeds the unlock level;
			// otherwise only the Normal model shows.
			if((m_ID-1) > GameData.GetUnlockLevel())
			{
				m_renders[i].enabled = false;
				continue;
			}
			if(i > 0)
			{
				m_renders[i].enabled = false;
			}
		}
		
		//插入世界地图关卡队列
		WorldMap.Inst.m_LevelMarkList.Add(this);
		
		//绘制星星
		
		if(GameData.GetUnlockLevel() < m_ID)
			return;
		
		Vector3 pos=m_transform.position;
		pos.x-=0.8f;
		pos.y+=0.01f;
		pos.z-=1.5f;
		float offset = 0.8f;
		
		for(int i=0;i<3;++i)
		{
			
			int starid = 1;		
			// Star i uses texture 0 when the stored star count reaches i+1, else texture 1, so a
			// count of 2 gives two of texture 0 and then one of texture 1.
			if((i+1)<=GameData.Star[m_ID-1])
			{
				starid = 0;
			}
			
			Instantiate(m_StarTextures[starid],pos,Quaternion.Euler(0,180,0));
			
			pos.x+=offset;
		}
	}
	
	public void SetState(GUILevelMark3D.StateID state)
	{
		if(m_stateID == state)
			return;
		
		m_renders[(int)m_stateID].enabled = false;
			
		m_stateID = state;
		m_renders[(int)m_stateID].enabled = true;
	}
	
	public GUILevelMark3D.StateID GetState()
	{
		return m_stateID;
	}
	
	public void Show(bool isshow)
	{
		for(int i=0;i<m_Models.Length;++i)
		{
			// Only the current state's model can render, and only while the marker is shown.
			m_renders[i].enabled = isshow && i == (int)m_stateID;
		}
		m_IsShow = isshow;
		
		gameObject.SetActive(isshow);
	}
}
