/*
 * Projectile launched by Initialize toward a target or point, flying straight or in an arc until
 * its lifetime ends, it covers the launch-to-target distance, or it touches an Enemy or Guard
 * collider. Each Update moves it and then refreshes its mesh; movement stops while paused. Hits on
 * the opposing Red or Blue group deal damage and optional poison, and projectiles that are not
 * single-hit spawn an explosion when they reach the target distance or touch a collider.
 */
using UnityEngine;

[AddComponentMenu("Game/Actor/Items/ThrowObject") ]
public class ThrowObject : EntityBase
{
	public enum ThrowTypeID
	{
		Straight,
		Arc,
	}
	public float m_Power=1;
	public float m_MinAngle;
	
	public float m_MoveSpeed=2;
	/// <summary>
	/// Used as vertical speed: Arc mode sets it in Initialize, straight mode holds it at zero.
	/// </summary>
	public float m_Gravity=5;
	public float m_LifeTime=3;
	
	protected float m_Timer;
	
	public ThrowTypeID m_ThrowTypeID;
	
	public bool m_FollowTarget=true;
	public bool m_AttackOnce=true;
	public float m_PriceChange=1;
	
	public GameObject m_ExplosionPrefab;
	
	protected ActionBase m_Owner;
	protected ActionBase.PlayerGroupID m_PlayerGroupID;
	protected ActionBase m_AttackTarget;
	protected Vector3 m_TargetPos;
	Vector3 oldPos=new Vector3();
	float m_oldDist;
	bool m_GetTarget;
	
	//poision
	public bool m_CausePoision;
	public float m_PoisionPower;
	public float m_PoisionPhaseTime;
	public float m_PoisionLength;
	
	void Start()
	{
		m_Timer = Time.time;
	}
	
	public void Initialize(ActionBase target,Vector3 tarpos,ActionBase owner,ActionBase.PlayerGroupID group)
	{		
		Serialized();
		CreateMesh();
		
		m_AttackTarget = target;
		
		oldPos = m_Transform.position;
		m_TargetPos = tarpos;
		
		
		if(target)
		{
			// The aim point is raised by 30% of the target's y, e.g. 0.6 for a target at y = 2.
			m_TargetPos.y+=target.m_Transform.position.y*0.3f;
		}
		
		
		m_Owner = owner;
		m_PlayerGroupID = group;
		
		if(m_ThrowTypeID==ThrowTypeID.Arc)
		{
			float gravity = Vector3.Distance(tarpos,m_Transform.position);
			// Arc lift grows with range: distance 9 and m_MoveSpeed 2 give 9*0.33 + 2*0.33 = 3.63,
			// which then drops by 2 per second.
			m_Gravity = (gravity*0.33f)+(m_MoveSpeed*0.33f);
		}
		
		m_oldDist = Vector2.Distance(new Vector2(tarpos.x,tarpos.z),new Vector2(m_Transform.position.x,m_Transform.position.z));
			
		m_Transform.LookAt(m_TargetPos);
	}
	
	void Update()
	{		
		UpdateThrow();
		UpdateMesh();
	}
	
	protected virtual void UpdateThrow()
	{
		if(GameManager.IsState(GameManager.PAUSE.Instance))
		{
			return;
		}
		
		if(m_LifeTime>0)
		{
			m_LifeTime-=Time.deltaTime;
		}
		if(m_LifeTime<=0)
		{
			DestroyMe();
			return;
		}
		
		
		if(m_ThrowTypeID==ThrowTypeID.Arc)
		{
			m_Gravity -= m_MoveSpeed*Time.deltaTime;
			
			
			
			if(m_Gravity<m_MinAngle)
			{
				m_Gravity=m_MinAngle;
			}
		}
		else
		{
			m_Gravity=0;
		}
		
		if(m_FollowTarget && m_AttackTarget!=null )
		{
			m_TargetPos = m_AttackTarget.m_Transform.position;
			m_TargetPos.y+=0.3f;
			m_oldDist = Vector2.Distance(new Vector2(oldPos.x,oldPos.z),new Vector2(m_TargetPos.x,m_TargetPos.z));
		}
		
		float dist = Vector2.Distance(new Vector2(oldPos.x,oldPos.z),new Vector2(m_Transform.position.x,m_Transform.position.z));
		
		// Done once the horizontal distance from the launch point comes within 0.1 of the
		// launch-to-target distance.
		if(dist>m_oldDist-0.1f)
		{
			{
				if(!m_AttackOnce && m_ExplosionPrefab!=null)
				{
					GameObject clone = Instantiate(m_ExplosionPrefab,m_Transform.position,Quaternion.identity) as GameObject;
					ExplosionObject eo = clone.GetComponent< ExplosionObject >();
					eo.Initialize(m_Transform.position,m_Owner,m_PlayerGroupID);
					eo.m_Power = m_Power;
				}
			}
			
			DestroyMe();
			return;
		}
		
		if(Vector3.Distance(m_Transform.position,m_TargetPos)<1.0f)
		{
			m_Gravity=0;
		}
		
		m_Transform.LookAt(m_TargetPos);
		
		// Translate is local after LookAt, so the lift runs along the projectile's own up axis
		// while it moves forward at m_MoveSpeed.
		m_Transform.Translate(0.0f, m_Gravity*Time.deltaTime,m_MoveSpeed*Time.deltaTime);
		
		if(dist>1.0f && dist>m_oldDist*0.5f && m_GetTarget==false)
		{
			// The next frame's LookAt resets this pitch before moving, so it tilts only the pose
			// shown between frames.
			m_Transform.Rotate(-m_Gravity*150.0f*Time.deltaTime,0,0);
		}	
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(GameManager.IsState(GameManager.MAIN.Instance)==false)
		{
			return;
		}
		
		if(col.tag.CompareTo("Enemy")!=0 && col.tag.CompareTo("Guard")!=0)
		{
			return;
		}
		
		ActionBase target = col.GetComponent< ActionBase >();
		//calc final power
		if(m_Owner!=null)
		{
			// The owner's attack value against this target's defence type replaces m_Power, which
			// the explosion below also uses.
			m_Power = m_Owner.GetAttackValue(target.m_DefenseType);
		}
		
		if(m_AttackOnce && target.m_Life>0)
		{
			if(target.m_PlayerGroupID == ActionBase.PlayerGroupID.Red && m_PlayerGroupID == ActionBase.PlayerGroupID.Blue)
			{
				target.m_MyPriceChange = m_PriceChange;
				target.SetDamage(m_Owner,m_Power);
				if(m_CausePoision){target.SetPoision(m_PoisionLength,m_PoisionPhaseTime,m_PoisionPower);}
			}
			else if(target.m_PlayerGroupID == ActionBase.PlayerGroupID.Blue && m_PlayerGroupID == ActionBase.PlayerGroupID.Red)
			{
				target.m_MyPriceChange = m_PriceChange;
				target.SetDamage(m_Owner,m_Power);
				if(m_CausePoision){target.SetPoision(m_PoisionLength,m_PoisionPhaseTime,m_PoisionPower);}
			}
		}
		
		

		// Any Enemy or Guard collider ends the projectile here, whether or not damage was dealt.
		m_GetTarget = true;
		
		{
			if(!m_AttackOnce && m_ExplosionPrefab!=null)
			{
				GameObject clone = Instantiate(m_ExplosionPrefab,m_Transform.position,Quaternion.identity) as GameObject;
				ExplosionObject eo = clone.GetComponent< ExplosionObject >();
				eo.Initialize(m_Transform.position,m_Owner,m_PlayerGroupID);
				eo.m_Power = m_Power;
			}
		}
		
		DestroyMe();
	}
}
