/*
 * Falling attack object: it spawns 3 units above the target point, drops to ground height, becomes
 * able to attack only after m_excuteTime seconds of the MAIN state, and then hits only targets
 * whose defence type matches m_AttackType.
 */
using UnityEngine;

public class Trap : AttackObject 
{
	public enum AttackTypeID
	{
		All,
		Land,
		Air,
	}
	public AttackTypeID m_AttackType;
	
	public float m_excuteTime=1;
	
	void Start()
	{
		// Attack stays off at start until the m_excuteTime countdown arms the trap.
		m_CanAttack = false;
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
			// Ground is 0, or -0.4 over a CanNotStandWater field; where GetData returns null no
			// clamp applies.
			if(mapData.fieldtype == GWUtility.MapData.FieldTypeID.CanNotStandWater)
			{
				y = -0.4f;
			}
			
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
		if(GameManager.IsState(GameManager.MAIN.Instance))
		{
			// The arming delay counts down only in MAIN, so pauses do not shorten it.
			if(m_excuteTime>0)
			{
				m_excuteTime-=Time.deltaTime;
				if(m_excuteTime<=0)
				{
					m_CanAttack = true;
				}
			}
		}
		
		UpdateAction();
		UpdateMesh();		
	}
	
	protected override bool IsAttackPossible (ActionBase.DefenseTypeID did)
	{
		if(m_AttackType==AttackTypeID.All)
		{
			return true;
		}
		// Land hits every defence type except Airforces; Air hits only Airforces.
		if(m_AttackType==AttackTypeID.Land && did!=ActionBase.DefenseTypeID.Airforces)
		{
			return true;
		}
		if(m_AttackType==AttackTypeID.Air && did==ActionBase.DefenseTypeID.Airforces)
		{
			return true;
		}
		
		return false;
	}
	
	protected override void SetTargetDamage (ActionBase target)
	{
		//if target is still alive then set change price
		if(target.m_Life>0)
		{
			// Set before SetDamage so the value is in place when the damage is applied.
			target.m_MyPriceChange = m_costChange;
		}
		
		target.SetDamage(m_Owner,m_Power);
	}
}
