/*
 * Falling attack object that spawns 3 units above its target point, drops at m_MoveSpeed and rests
 * on ground height (0, or -0.4 over a CanNotStandWater field); on a hit it deals no damage but
 * starts a player time stop of m_time seconds and plays its shot.
 */
using UnityEngine;

public class TimeStop : AttackObject 
{
	public float m_time = 3;
	
	public GameObject m_FlashObject;
	
	void Start()
	{
		if(m_Sound!=null && GameManager.Inst!=null && GameManager.IsState(GameManager.MAIN.Instance) && GameData.EnableSound)
		{
			audio.PlayOneShot(m_Sound);
		}
	}

	public override void Initialize (Vector3 tarpos, ActionBase owner, ActionBase.PlayerGroupID group)
	{
		base.Initialize (tarpos, owner, group);
		
		m_TargetPos.y += 3.0f;
		
		m_Transform.position = m_TargetPos;
		
		UpdateMesh();
	}
	
	protected override void UpdateAction ()
	{
		// Outside the MAIN state neither the base update nor the fall runs.
		if(GameManager.IsState(GameManager.MAIN.Instance)==false)
		{
			return;
		}
		
		base.UpdateAction ();
		
		//create shot down
		m_Transform.Translate(new Vector3(0,-m_MoveSpeed*Time.deltaTime,0));
		
		float y = 0;
		GWUtility.MapData mapData = GWUtility.Instance.GetData(m_Transform.position.x,m_Transform.position.z);
		
		if(mapData!=null)
		{
			if(mapData.fieldtype == GWUtility.MapData.FieldTypeID.CanNotStandWater)
			{
				y = -0.4f;
			}
			Debug.Log(y);
			if(m_Transform.position.y<y)
			{
				Vector3 pos = m_Transform.position;
				pos.y = y;
				m_Transform.position = pos;
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateAction();
		UpdateMesh();		
	}
	
	protected override void SetTargetDamage (ActionBase target)
	{
			PlayerController.Inst.SetTimeStop(true,m_time);
			GameManager.Inst.PlayTimestopShot();
	}
}
