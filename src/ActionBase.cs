/*
 * Drives one grid-based battle unit in a Unity scene. Each frame, Update calls UpdateAction, which
 * handles pause and time-stop freezing, the night sleep cycle, and the weakness and poison timers.
 * It then ticks a state machine whose shared static states (idle, move, attack, freeze, death)
 * call back into FindWay, FindTarget and DoAttack. The unit writes itself into the map cell it
 * stands on, so other units' ring scans can find it. A hit flows from GetAttackValue into the
 * target's SetDamage. At zero life that switches the target to the death state, whose Exit pays
 * rewards and calls DestroyMe. Initialize must run first, because only it creates the path finder,
 * the state machine and the effect objects that the per-frame code uses.
 */
using UnityEngine;
using System;
using GridWorld;

[AddComponentMenu("Game/Actor/ActionBase")]
[RequireComponent(typeof(AudioSource))]
public class ActionBase : EntityBase {
	
	/// <summary>
	/// Equals the number of PlayerGroupID members, with None counted.
	/// </summary>
	public const int MAX_PLAYER_GROUP = 13;
	/// <summary>
	/// Passed as the node-count argument of BuildPathEx in FindWay.
	/// </summary>
	protected const int m_MaxNode = 200;
	
	
	#region Enum
	
	///====================================================================================================
	///備用（隔離戰爭)
	///====================================================================================================
	public enum PlayerGroupID{
		Green,
		Red,
		Yellow,
		Orange,
		Blue,
		Pink,
		Brown,
		Black,
		White,
		Purple,
		Deepgreen,
		Lightblue,
		None,
	}
	///====================================================================================================
	///敵人種類(外型)
	///====================================================================================================
	public enum EnemyID{
		Basic1,
		Basic2,	
		Basic3,
		Middle1,
		Middle2,
		Middle3,
		Fly1,
		Fly2,
		Fly3,
		Boss1,
		Boss2,
		Boss3,
		Basic4,
		Basic5,
		Middle4,
		Middle5,
		Fly4,
		Fly5,
		FrogKing,
		FlyKing,
	}
	
	/// <summary>
	/// 人性設定
	/// </summary>
	public enum AITypeID{
		BasicMoving,
		BasicGuard,
		Rush,
		Weapon,
	}
	///====================================================================================================
	///戰爭類別
	///====================================================================================================
	public enum BattleTypeID{
		Default,
		Melee,
		LongRange,
		Magic,
		Destroy,
		Water,	
	}
	
	public enum RIDEID{
		NULL,
		Wolf,
		Air,
		Water,
	}
	///====================================================================================================
	///角色類別
	/// <summary>
	/// Default:沒歸類
	/// Soldier:戰鬥單位
	/// Building:防禦建築
	/// </summary>
	///====================================================================================================
	public enum CharacterTypeID{
		Default,
		Soldier,
		Building,
	}
	
	///====================================================================================================
	///士兵等級
	///====================================================================================================
	public enum SoldierLevelID{
		Basic,
		Middle,
		Boss,
		Fly,
	}

	///====================================================================================================
	///防禦型態列舉
	///====================================================================================================
	public enum DefenseTypeID{
		Default,
		LightArmored,
		HeavyArmored,
		Airforces,
		Building,
		Waterforce,
	}
	
	#endregion
	#region 成員(外部)
	///====================================================================================================
	///公用
	///====================================================================================================
	
	internal BattleManager m_BattleManager;
	/// <summary>
	/// Its m_TargetPosition array is the waypoint route walked through m_TargetIndex in
	/// UpdateAction. When it is null, EnemyMove treats the route as already finished.
	/// </summary>
	internal EnemySpawner m_Spawner;
	
	public GameObject m_BonusItem;								///死亡後會創造出一個 可道具掉落的地方
	
	///音樂
	public AudioClip m_AttckSound;								///攻擊音樂
	public AudioClip m_DeathSound;								///死亡音樂
	public AudioClip m_UpgradeSound;							///升級音樂
	///特效
	public Transform m_AttackedEffect;							///被攻擊特效
	public Transform m_DeathEffect;								///死亡特效
	public Transform m_UpgradeEffect;							///升級特效
	
	public Transform m_PoisionEffectPrefab;						///中毒特效
	/// <summary>
	/// Instance created in Initialize only when the prefab is set. UpdateAction keeps it m_Height
	/// above the unit, it is visible only while poisoned, and DestroyMe destroys it.
	/// </summary>
	protected Transform m_PoisionEffect;

	
	public Transform m_SleepEffectPrefab;						///睡覺特效
	/// <summary>
	/// Created only when m_sleepEffects.m_canSleep is set. SetSleepEffects reaches its renderer
	/// without a null check, which is fine because the sleep cycle is gated by the same flag.
	/// </summary>
	protected Transform m_SleepEffect;
	/// <summary>
	/// Indexed by m_Lv - 1 after UpgradLevel raises the level, so reaching level 2 loads entry 1.
	/// </summary>
	public Transform[] m_UpgradModelPrefabs;					///升級模型
	
	///生命條設定
	public GameObject m_LifeBarObj;								///生命條
	/// <summary>
	/// SetDamage shows the bar for 2 seconds: m_isShowLifebar turns true and m_showLifeBarTimer is
	/// set to 2. UpdateAction counts the timer down and hides the bar when it reaches 0.
	/// </summary>
	protected LifeBar m_LifeBar;
	protected bool m_isShowLifebar = false;
	protected float m_showLifeBarTimer=0f;
	
	///影子設定
	public Transform m_ShadowObj;								///影子
	/// <summary>
	/// Instance placed at y 0.01. Each frame it copies the unit's position and rotation, and
	/// UpdateMapData hides it while the unit is in water.
	/// </summary>
	protected Transform m_Shadow;					
	
	///攻擊範圍
	public Transform m_AttackAreaPrefab;						///攻擊範圍框
	/// <summary>
	/// Scaled to a diameter of twice m_AttackDist, both in Initialize and after each upgrade. Only
	/// SetSelect makes it visible.
	/// </summary>
	protected Transform m_AttackArea;
	
	///防禦類型
	public DefenseTypeID m_DefenseType = DefenseTypeID.Default;	///防禦型態
	/// <summary>
	/// While in water, UpdateMapData overwrites m_DefenseType with Waterforce. This saved value is
	/// what it restores once the unit is back on land.
	/// </summary>
	protected DefenseTypeID m_OldDefenseType;					///記錄前一個防禦型態
	
	///士兵等級
	public SoldierLevelID m_SoldierLevel = SoldierLevelID.Basic;///士兵等級
	
	///外貌
	public EnemyID m_enemyID = EnemyID.Basic1;					
	
	///騎乘控制
	public RIDEID m_RideID = RIDEID.NULL;						
	///人性控制
	public AITypeID m_Ai = AITypeID.BasicMoving;				///人性
	
	///攻擊能力
	public AttackPossible m_AttackPossible = new AttackPossible();
	///搜尋能力
	public AttackPossible m_SearchPossible = new AttackPossible();
	
	///狀態
	///魔法師的狀態
	public WizardEffects m_Affects = new WizardEffects();		///魔法師(狀態)
	
	///中毒
	public PoisionData m_Poision = new PoisionData();			///中毒資料
	
	///一般士兵
	///移動時的目的地容錯距離
	public float m_moveTolerance = 0f;							///目標位置誤差值
	/// <summary>
	/// Added to m_Power in GetAttackValue. Nothing in this class assigns it beyond its initial 0.
	/// </summary>
	protected float m_WPower=0f;								///武器分數
	///大小
	public float m_BodySize = 1f;								///身體大小
	
	/// <summary>
	/// In FindTarget, when this is set and the fly-map pass already found a target, the ground pass
	/// is skipped.
	/// </summary>
	public bool m_AttackFlyPriority=false;						///飛行攻擊優先權
	///睡覺特效
	public SleepEffects m_sleepEffects = new SleepEffects();	///睡覺特效
	///升級加成
	public UpgradeScale m_UpgradeScale=new UpgradeScale();		///升級加成
	///升級費用
	public int[] m_UpgradeCost;
	
	#endregion	


	#region 成員
	///====================================================================================================
	///公用
	///====================================================================================================
	public PlayerGroupID 			m_PlayerGroupID 	= PlayerGroupID.None;			///組別
	public CharacterTypeID 			m_CharacterType 	= CharacterTypeID.Soldier;		///角色類別 
	/// <summary>
	/// Selects which weight table GetAttackValue applies. Default applies none.
	/// </summary>
	public BattleTypeID 			m_BattleType 		= BattleTypeID.Melee;			///戰爭類別 == > 給 search 判斷用	
	/// <summary>
	/// Read on the victim's side when the victim dies, so its kill counters are credited by this
	/// killer's type.
	/// </summary>
	public GameData.ItemMapID 		m_SoldierType 		= GameData.ItemMapID.NULL;		///士兵型態=>狀態紀錄用
	/// <summary>
	/// Also indexes m_UpgradeCost: the entry at m_Lv is the price of the next level.
	/// </summary>
	public int 						m_Lv 				= 1;							///士兵等級
	/// <summary>
	/// IniUpgradeLevel may lower this to 2 or 1 for player units, depending on unlocked keys.
	/// </summary>
	public int						m_LvMax				= 3;							///士兵等級上限
	/// <summary>
	/// SetDamage ignores hits once this is at or below 0.1, and clamps any result under 0.1 to 0.
	/// </summary>
	public float 					m_Life 				= 5;							///生命值
	public float 					m_MaxLife 			= 5;							///最大生命值
	public float 					m_MoveSpeed 		= 1;							///移動速度
	public float 					m_TurnSpeed 		= 100;							///旋轉速度
	public float 					m_Power 			= 1;							///攻擊力
	public float 					m_AttackSpeed 		= 0.3f;							///攻擊速度
	/// <summary>
	/// Both originals are recorded in Initialize, or by the first UpgradLevel call made before it.
	/// The run clip's speed is scaled by the ratio of m_MoveSpeed to m_OriginalRunSpeed.
	/// </summary>
	protected float					m_OriginalAttSpeed	= 0.3f;							///原始攻速
	protected float					m_OriginalRunSpeed	= 1f;							///原始移動速度
	/// <summary>
	/// FindTarget scans Ceil(m_AttackDist) rings of cells, and CanAttackTarget compares the
	/// straight-line distance against this value.
	/// </summary>
	public float 					m_AttackDist 		= 5;							///攻擊範圍
	/// <summary>
	/// SearchTarget scans Ceil(m_SearchDist) rings. CheckTarget caps the path search at
	/// (int)m_SearchDist * 8, so 5.5 gives 40.
	/// </summary>
	public float 					m_SearchDist 		= 5;							///搜尋範圍
	public int 						m_Point 			= 10;							///獲得分數
	/// <summary>
	/// A kill pays (int)(m_Cost * m_MyPriceChange) in meat. GetSale also starts its refund sum from
	/// this value.
	/// </summary>
	public int 						m_Cost 				= 10;							///殺死時獲得的費用 
	/// <summary>
	/// The attacker copies this into the victim's m_MyPriceChange, in DoAttack and again in
	/// SetDamage.
	/// </summary>
	public float					m_PriceChange		= 1f;							///購買時的價位浮動
	/// <summary>
	/// Once this reaches 0, SetDamage never overwrites it again, so that unit's kill keeps paying
	/// no meat.
	/// </summary>
	internal float					m_MyPriceChange		= 1f;
	public float					m_WaterPriceChange	= 1f;							///在水中的價位浮動
	public float 					m_Height 			= 1.25f;						///身高(位置調整用)
	/// <summary>
	/// The lowest y a ground unit sinks to while standing on a water cell.
	/// </summary>
	public float					m_InWaterHeight		= -0.7f;						///在水中時的位置
	/// <summary>
	/// After entering EnemyAttack, the unit waits this many seconds before its first hit.
	/// </summary>
	public float					m_attackWait		=0.6f;							///攻擊時慢動作
	public int 						m_FinderSize		= 1;
	public int 						m_FinderGroup		= 2;
	public bool						m_IsBlock			= true;
	public bool						m_HasAnimation		= true;
	
	/// <summary>
	/// Written by FindWay. While false, IsSearchPossible accepts every defense type, so
	/// SearchTarget may steer toward any attackable enemy.
	/// </summary>
	protected bool m_HasWay=true;
	/// <summary>
	/// Turn rate, in degrees per second, that LookAtTarget uses while attacking.
	/// </summary>
	protected float m_RotSpeed 			= 500;
	/// <summary>
	/// m_AttackTimer and m_SearchTimer are shared countdowns. Each state gives them its own meaning
	/// and resets them on entry.
	/// </summary>
	protected float m_AttackTimer 		= 0.3f;
	protected float m_SearchTimer 		= 0.3f;
	
	
	/// <summary>
	/// Captured from the mesh material in Initialize. It is restored when weakness ends or a
	/// time-stop freeze lifts.
	/// </summary>
	protected Color m_OriginColor 		= new Color(0.5f,0.5f,0.5f);							///原始顏色
	
	/// <summary>
	/// Tracks the clip that is playing, so UpgradLevel can resume the same clip at the same time on
	/// the new model.
	/// </summary>
	protected string m_aniName			= "idle1";
	
	/// <summary>
	/// Assigned as a side effect of CheckTarget and CanAttackTarget during scans, then settled at
	/// the end of FindTarget or SearchTarget.
	/// </summary>
	protected ActionBase m_AttackTarget;														///攻擊目標人的GameObject
	protected Vector3 m_TargetPosition 	= new Vector3();										///目標座標
	/// <summary>
	/// Index into m_Spawner.m_TargetPosition. UpdateAction advances it as each waypoint is reached.
	/// </summary>
	protected int m_TargetIndex 		= 0;													///目標序號
	/// <summary>
	/// The last unit to hit this one. UpdatePoision passes the unit itself, so a poison kill is
	/// credited by the victim's own m_SoldierType.
	/// </summary>
	protected ActionBase m_DirectEnemy;														///攻擊目標的GameObject
	
	
	///角色移動與搜尋路徑功能
	protected GridWorld.PathFinder m_finder;												///路徑搜尋工具
	/// <summary>
	/// Selects the fly map for path finding, skips the water height logic in UpdateMapData, and
	/// lets FindTarget check the unit's own cell on the fly map.
	/// </summary>
	public bool m_fly = false;																//使否為飛行單位
	public bool m_Penetration = false;														//是否具穿透力，可以穿過障礙物
	public bool m_debug = false;															//是否需要除錯
	/// <summary>
	/// Set by UpdateMapData. EnemyDeath.Exit counts a water kill only when the victim was in water
	/// and the killer was Spear.
	/// </summary>
	protected bool m_InWater = false;														///是否在水中
	
	
	//選取
	internal bool 					m_IsSelected 		= false;							///是否被玩家選取
	
	///虛弱狀態
	protected bool m_CanWeak;
	/// <summary>
	/// Set by SetWeak and cleared by UpdateWeak once m_WeakTimer runs out.
	/// </summary>
	protected bool m_IsWeak;
	protected float m_WeakTimer;
	internal int m_weakCounter;
	/// <summary>
	/// Scaled on each level in UpgradLevel: the probability grows by an added step, while the time
	/// length and the power grow by a fraction of themselves.
	/// </summary>
	public float m_weakProbability = 0.3f;
	public float m_weakTimeLength = 4f;
	public float m_WeakPower = 1.3f;
	/// <summary>
	/// The damage multiplier SetDamage applies while weak. It returns to 1 when weakness ends.
	/// </summary>
	protected float m_WeakDamage = 1f;
	
	/// <summary>
	/// Makes Initialize a one-time setup. It also tells UpgradLevel whether the originals still
	/// need recording and whether effects can play.
	/// </summary>
	protected bool isIni;
	protected AudioSource m_audio;
	/// <summary>
	/// A hit effect is spawned only while this is null, so repeated hits do not stack copies.
	/// </summary>
	protected Transform m_damEffect;
	
	///====================================================================================================
	///狀態類別
	///upgrade等級=>等級會影響士兵強度
	///====================================================================================================
	#region StateMachine
	#region Status
	protected StateMachine<ActionBase> m_state;
	#endregion
	
	#region Idle
	public class EnemyIdle : State<ActionBase>
	{
		/// <summary>
		/// All units share one instance of each state, so every per-unit value (the timers and the
		/// target) lives on ActionBase, never in the state object.
		/// </summary>
		public static EnemyIdle Inst = new EnemyIdle();
		/// <summary>
		/// On entry the unit tries to attack at once. Otherwise it stops the path finder and stays
		/// idle.
		/// </summary>
		public override bool Enter(ActionBase t)
		{
			t.PlayIdle();
			bool check = t.FindTarget();
			if (check)
			{
				t.m_state.SetState(EnemyAttack.Inst);
				return true;
			}
			
			t.m_finder.SetMoving(false);
			return false;
		}
		public override bool Execute(ActionBase t)
		{
			// A guard never builds a path. It only re-arms a 0.5 second timer, and it can still
			// attack through FindTarget when Enter runs again.
			if(t.m_Ai == ActionBase.AITypeID.BasicGuard){
				t.m_SearchTimer = 0.5f;
				return false;
			}
			bool check = t.FindWay();
			
			if (check)
			{
				t.m_state.SetState(EnemyMove.Inst);
				return true;
			}			
			// After a failed path build, wait 1 second before the timer in Exit allows the next
			// try.
			t.m_SearchTimer = 1;
			return false;	
		}
		/// <summary>
		/// Counts the shared m_SearchTimer down each call and reports when it has run out.
		/// </summary>
		public override bool Exit(ActionBase t)
		{	
			if (t.m_SearchTimer > 0)
				t.m_SearchTimer -= Time.deltaTime;
			if (t.m_SearchTimer <= 0)
				return false;
			return true;	
		}
	}
	#endregion
	
	#region Move
	public class EnemyMove : State<ActionBase>
	{
		public static EnemyMove Inst = new EnemyMove();
		public override bool Enter(ActionBase t)
		{
			// The run clip starts only when the path has nodes, so a unit with an empty path does
			// not run in place.
			if (t.m_finder.NodesCount > 0 && t.m_HasAnimation)
			{
				t.m_Animator.CrossFade("run");
			}
			
			t.m_finder.SetMoving(true);
			
			// Re-plan interval shrinks as speed grows: a speed of 2 re-checks every 0.5 seconds, a
			// speed of 0.5 every 2 seconds.
			t.m_SearchTimer = 1.0f /t.m_MoveSpeed;
			t.m_AttackTimer = t.m_AttackSpeed;
			return false;
		}
		
		public override bool Execute(ActionBase t)
		{
			// Step length and turn angle are speed multiplied by deltaTime. The returned flag
			// feeds the re-plan test below.
			bool moved = GWUtility.MoveToTarget(t.m_finder, ref t.m_Transform, 
												t.m_MoveSpeed * Time.deltaTime,
												t.m_TurnSpeed * Time.deltaTime,
												t.m_moveTolerance);
			if (t.m_SearchTimer > 0)
				t.m_SearchTimer -= Time.deltaTime;
			
			// Re-plan when the move call reports true, when the timer expires, or when the path is
			// empty and no waypoints remain (no spawner, or the index is past the end of the
			// route).
			if (moved == true || t.m_SearchTimer <= 0 || (t.m_finder.NodesCount==0 && (t.m_Spawner==null || t.m_TargetIndex>=t.m_Spawner.m_TargetPosition.Length)))
			{
				bool check = t.FindTarget();
				if (check)
				{
					t.m_state.SetState(EnemyAttack.Inst);
					return true;
				}
				else 
				{
					// No target in range: try a new path, and fall back to idle when none can be
					// built.
					bool searchcheck=t.FindWay();
					if(searchcheck==false)
					{
						t.m_state.SetState(EnemyIdle.Inst);
						return true;
					}
					else
					{
						t.m_SearchTimer = 1.0f /t.m_MoveSpeed;
					}
				}
			}	
			
			return true;
		}
		
		public override bool Exit(ActionBase t)
		{
			return true;
		}
	}
	#endregion
	
	
	/// <summary>
	/// Lets outside code force a state on this unit's machine.
	/// </summary>
	public void SetState (State<ActionBase> state)
	{
		m_state.SetState(state);
	}	
	
	
	#region NewEnemyAttack	
	///====================================================================================================
	///遭冰凍攻擊後進入這種狀態 add 7/15=>開始THAW倒數，THAW結束時，返回前一個狀態
	///====================================================================================================
	public class Freeze : State<ActionBase>
	{
		public static Freeze Inst = new Freeze();
		
		/// <summary>
		/// Freezing stops animation. Execute does nothing, so the unit holds still until
		/// UpdateAction reverts to the previous state when the time stop ends.
		/// </summary>
		public override bool Enter(ActionBase t)
		{	
			t.m_Animator.Stop();
			return false;
		}
		
		
		public override bool Execute(ActionBase t)
		{	
			return true;
		}
		public override bool Exit(ActionBase t)
		{
			return true;
		}
		
	}
	
	
	///====================================================================================================
	///敵人狀態(攻擊)
	///====================================================================================================
	public class EnemyAttack : State<ActionBase>
	{
		public static EnemyAttack Inst = new EnemyAttack();
		/// <summary>
		/// The attack clip starts only with a target present. The first hit waits m_attackWait
		/// seconds.
		/// </summary>
		public override bool Enter(ActionBase t)
		{
		
			if (t.m_AttackTarget != null && t.m_HasAnimation)
			{
				t.PlayAttack();
			}
			
			t.m_AttackTimer = t.m_attackWait;
			return false;
		}
		
		public override bool Execute(ActionBase t)
		{
			// The unit turns toward its target every frame, even while the timer is still
			// counting.
			t.LookAtTarget();

			if (t.m_AttackTimer > 0)
				t.m_AttackTimer -= Time.deltaTime;		
			if (t.m_AttackTimer > 0)
				return true;		
			
			// The path finder is stopped before hitting, so the unit does not drift while
			// attacking.
			t.m_finder.SetMoving(false);
			t.DoAttack();
			///Change attack rate for wizard effect====
			t.m_AttackTimer = 1.0f/(t.m_AttackSpeed+t.m_Affects.m_attackSpeed);
			return false;
		}
		
		public override bool Exit(ActionBase t)
		{
			
			// Once the attack clip has finished, fall back to idle so the unit does not freeze on
			// the clip's last frame between hits.
			if(t.m_HasAnimation && !t.m_Animator.IsPlaying("attack")){
				t.PlayIdle();
			}

			if (t.m_AttackTimer > 0)
				t.m_AttackTimer -= Time.deltaTime;
			// Once the interval elapses, rescan: no target in range sends the unit back to idle.
			if (t.m_AttackTimer <= 0)
			{
				bool check = t.FindTarget();
				if (!check )
				{
					t.m_state.SetState(EnemyIdle.Inst);
					return true;
				}							
				return false;
			}	
			return true;
		}
		
	}
	#endregion	


	#region  EnemyDeath
	public class EnemyDeath : State<ActionBase>
	{
		public static EnemyDeath Inst = new EnemyDeath();
		/// <summary>
		/// Plays the fail clip, gives the corpse 0.5 seconds, and clears the path finder's data.
		/// </summary>
		public override bool Enter(ActionBase t)
		{
			if(t.m_HasAnimation)t.m_Animator.CrossFade("fail");
			t.m_SearchTimer = 0.5f;
			t.m_finder.SetMoving(true);
			t.m_finder.Clear(true);
			return false;
		}
		
		public override bool Execute(ActionBase t)
		{
			if (t.m_SearchTimer > 0)
				t.m_SearchTimer -= Time.deltaTime;
			if (t.m_SearchTimer <= 0)
				return false;
			return true;
		}
		public override bool Exit(ActionBase t)
		{
			// Only units of other groups pay out when they die. A player unit's death gives
			// nothing.
			if (t.m_PlayerGroupID != PlayerController.Inst.m_MyGroupID)
			{
				// Example: cost 10 with a price change of 1.5 gives 15 meat. In night mode with a
				// change of 0.2, 15 minus (int)3 leaves 12.
				int meat = (int)(t.m_Cost * t.m_MyPriceChange);
				//放完燈後獲得的肉被扣掉百分之多少？
				if(PlayerController.Inst.m_NightPlayMode){
					meat-=(int)(meat*PlayerController.Inst.m_NightPlayMeatChange);
				}
				// When the meat comes to 0, for example after m_MyPriceChange fell to 0, no meat,
				// score or kill counter is updated.
				if (meat>0)
				{
					PlayerController.Inst.UpdateMeat(t, meat);
					PlayerController.Inst.UpdateScore(meat);
					
					if(t.m_DirectEnemy!=null && t.m_DirectEnemy.m_SoldierType==GameData.ItemMapID.Melee){
						PlayerController.Inst.m_AData.MeleeKill++;
					}
					if(t.m_DirectEnemy!=null && t.m_DirectEnemy.m_SoldierType==GameData.ItemMapID.LongRange){
						PlayerController.Inst.m_AData.ArrowKill++;
					}
					if(t.m_DirectEnemy!=null && (t.m_DirectEnemy.m_SoldierType==GameData.ItemMapID.Frog
												||t.m_DirectEnemy.m_SoldierType==GameData.ItemMapID.Wolf
												||t.m_DirectEnemy.m_SoldierType==GameData.ItemMapID.Fly
												||t.m_DirectEnemy.m_SoldierType==GameData.ItemMapID.BeastMaster)){
						PlayerController.Inst.m_AData.BeastKill++;
					}
					if(t.m_DirectEnemy!=null && t.m_DirectEnemy.m_SoldierType==GameData.ItemMapID.Spear && t.m_InWater){
						PlayerController.Inst.m_AData.WaterKill++;
					}
					if(t.m_DirectEnemy!=null && t.m_DirectEnemy.m_SoldierType==GameData.ItemMapID.Giant){
						PlayerController.Inst.m_AData.GaintKill++;
					}
					
					
					PlayerController.Inst.m_AData.TotalKilled++;
					
					if(t.m_enemyID == ActionBase.EnemyID.Fly3){
						PlayerController.Inst.m_AData.Fly3Killed++;
					}
					if(t.m_enemyID == ActionBase.EnemyID.Boss1){
						PlayerController.Inst.m_AData.Boss1Killed++;
					}
					if(t.m_enemyID == ActionBase.EnemyID.Boss2){
						PlayerController.Inst.m_AData.Boss2Killed++;
					}
					if(t.m_enemyID == ActionBase.EnemyID.Boss3){
						PlayerController.Inst.m_AData.Boss3Killed++;
					}

				}
				
				// A kill by a building adds sub points by the victim's level: Basic 1, Middle 5,
				// Boss 50, Fly 5. This runs even when the meat is 0.
				if(t.m_DirectEnemy!=null && t.m_DirectEnemy.m_CharacterType==CharacterTypeID.Building){
					int point=0;
					if(t.m_SoldierLevel==ActionBase.SoldierLevelID.Basic){
						point = 1;
					}
					else if(t.m_SoldierLevel==ActionBase.SoldierLevelID.Middle){
						point = 5;
					}
					else if(t.m_SoldierLevel==ActionBase.SoldierLevelID.Boss){
						point = 50;
					}
					else if(t.m_SoldierLevel==ActionBase.SoldierLevelID.Fly){
						point = 5;
					}
					PlayerController.Inst.m_SubPoint += point;
				}
			}	
			// The bonus item is dropped where the unit dies.
			if (t.m_BonusItem != null)
				Instantiate(t.m_BonusItem, t.m_Transform.position, Quaternion.identity);
			// The unit tears itself down first; only then is the battle manager told that one
			// enemy is gone.
			t.DestroyMe();
			
			if (t.m_BattleManager != null)
				t.m_BattleManager.RemoveEnemy();
			
			return true;
		}
	}
	#endregion
	#endregion
	
	
	/// <summary>
	/// Each flag answers one DefenseTypeID in IsAttackPossible and IsSearchPossible. HarveyArmored
	/// answers HeavyArmored, and Water answers Waterforce.
	/// </summary>
	[System.Serializable]
	public class AttackPossible{
		public bool Default;
		public bool LightArmored;
		public bool HarveyArmored;
		public bool Airforces;
		public bool Building;
		public bool Water;
	}
	
	/// <summary>
	/// Fractions applied once per level in UpgradLevel, each on top of the last. A life of 5 at 0.1
	/// becomes 5.5, then 6.05.
	/// </summary>
	[System.Serializable]
	public class UpgradeScale{
		public float m_life=0.1f;
		public float m_moveSpeed=0.1f;
		public float m_power=0.1f;
		public float m_attackDist=0.1f;
		public float m_attackSpeed=0.1f;
		
		/// <summary>
		/// The probability value is added as a flat step. The time and power values are fractions
		/// of the current value.
		/// </summary>
		public float m_WeakMagicProbability;
		public float m_WeakMagicTime;
		public float m_WeakMagicPower;
	}
	
	///身上的狀態
	///魔法師的狀態
	[System.Serializable]
	public class WizardEffects{
		///add 2/8 For 魔法師(被加成過後，再一次加成就不天效果)
		public bool m_Affected=false;
		/// <summary>
		/// When false, AddWizardAffect and RemovedWizardAffect both return without changing
		/// anything.
		/// </summary>
		public bool m_CanAffected=true;
		/// <summary>
		/// GetAttackValue adds m_Power multiplied by this value. RemovedWizardAffect resets it to
		/// 0.
		/// </summary>
		public float m_power=1;
		/// <summary>
		/// Added to m_AttackSpeed when EnemyAttack computes the interval between hits.
		/// </summary>
		public float m_attackSpeed=0.1f;
	}
	///睡覺特效
	[System.Serializable]
	public class SleepEffects{
		/// <summary>
		/// Only units with this set, guard AI, night mode on and no wizard affect run the sleep
		/// cycle in UpdateAction.
		/// </summary>
		public bool m_canSleep=false;
		public bool m_IsSleep=false;
		/// <summary>
		/// One countdown serves both phases: first the awake time until sleep, then the sleep time
		/// until waking.
		/// </summary>
		public float m_sleepTimer=0;								
		public float m_sleepPhaseTime=20;
		public float m_sleepLength=5;							
	}
	///中毒特效
	///中毒中無法防禦
	[System.Serializable]
	public class PoisionData{
		public bool m_canPoision=false;
		public bool m_isPoision=false;	
		/// <summary>
		/// A fraction of m_MaxLife taken on each tick. At 0.05 with a max life of 20, each tick
		/// deals 1 point of damage, scaled further if the unit is weak.
		/// </summary>
		public float damage;
		/// <summary>
		/// When false, UpdatePoision never ticks, even though SetPoision still marks the unit as
		/// poisoned.
		/// </summary>
		public bool m_canBePoisioned=true;
		
		public float power=2;
		public float m_PoisionPhaseTime=1.5f;
		public float m_PoisionLength=6;
		
		/// <summary>
		/// Countdown to the next damage tick, refilled with m_PoisionPhaseTime on each tick.
		/// </summary>
		internal float m_PoisionTimer= 0;
		/// <summary>
		/// Countdown of the whole poisoning. When it reaches 0 the unit is cured.
		/// </summary>
		internal float Timer= 0;		
	}
	#endregion 
	
	
	#region Function
	
	private void Start()
	{
	}
	/// <summary>
	/// Pairs with AddActor at the end of Initialize, so a disabled unit drops out of the actor
	/// list.
	/// </summary>
	void OnDisable()
	{
		ActorManager.Inst.RemoveActor(this);
	}
	
	/// <summary>
	/// Builds the runtime pieces in order: mesh, shadow, attack area, colour, animation, path
	/// finder, map cell, life bar, state machine, level cap, sleep and poison effects, and finally
	/// registration with ActorManager.
	/// </summary>
	public virtual void Initialize()
	{
		// The AudioSource is picked up before the isIni guard, so repeated calls still refresh it.
		if (audio != null)
			m_audio = audio;
		
		if (isIni)
			return;
		
		Serialized();
		
		CreateMesh();
		
		m_OldDefenseType = m_DefenseType;
		if (m_ShadowObj != null)
		{
			Vector3 shadowpos = m_Transform.position;
			// The shadow sits just above the ground. After its fixed rotation it is shifted by
			// m_OffsetZ along its own forward axis.
			shadowpos.y = 0.01f;
			m_Shadow = (Transform)Instantiate(m_ShadowObj, shadowpos, Quaternion.identity);
			m_Shadow.eulerAngles = new Vector3(0, 35, 0);
			m_Shadow.Translate(0,0,m_OffsetZ);
		}
		if (m_AttackAreaPrefab != null)
		{
			Vector3 shadowpos = m_Transform.position;
			// The range marker sits at 0.03, above the shadow at 0.01.
			shadowpos.y = 0.03f;
			m_AttackArea = (Transform)Instantiate(m_AttackAreaPrefab, shadowpos, Quaternion.identity);
			m_AttackArea.renderer.enabled = false;
			m_AttackArea.localScale = new Vector3(m_AttackDist*2,1,m_AttackDist*2);
		}
		
		if (m_MeshRenderer != null)
		{
			m_OriginColor = m_MeshRenderer.material.color;
		}
		
		if (m_HasAnimation)
			StartAnimation();
		
		// Keeps the attack interval in EnemyAttack finite when no wizard bonus is added.
		if (m_AttackSpeed <= 0)
			m_AttackSpeed = 0.01f;
		
		m_OriginalAttSpeed = m_AttackSpeed;
		m_OriginalRunSpeed = m_MoveSpeed;
		
		GridWorld.Map map;
		// Ground and flying units plan paths on separate maps.
		if (!m_fly)
			map = GWUtility.Instance.m_map;
		else
			map = GWUtility.Instance.m_flymap;
		
		m_finder = new GridWorld.PathFinder(map, m_Transform.position.x, m_Transform.position.z, m_IsBlock, m_FinderSize, m_FinderGroup, m_MoveSpeed);
		
		// Registers the unit in its starting cell, so scans can see it before its first Update.
		UpdateMapData(this);
		
		if (m_LifeBarObj != null)
		{
			GameObject obj = (GameObject)Instantiate(m_LifeBarObj);
			m_LifeBar = obj.GetComponent<LifeBar>();
			m_LifeBar.Ini(m_Life, m_MaxLife, 1 / m_MaxLife, 0.075f);
			m_LifeBar.UpdateLife(m_Life, m_MaxLife);
			m_LifeBar.SetPosition(m_Transform.position, m_Height);
			m_LifeBar.Show(false); 
		}
		
		m_state = new StateMachine<ActionBase>(this);
		m_state.SetState(EnemyIdle.Inst);
		
		// Called after the state machine exists, and is virtual so subclasses can change the level
		// cap.
		IniUpgradeLevel();
        
		///睡覺(設定狀態)
		m_sleepEffects.m_sleepTimer = m_sleepEffects.m_sleepPhaseTime;
		///建立視覺效果
		
		///Sleep effects=====
		Vector3 seleptPos = m_Transform.position;
		seleptPos.y+=m_Height;
		// The countdown to the first sleep starts at m_sleepPhaseTime. The visual is created
		// hidden and only for units that can sleep.
		if (m_sleepEffects.m_canSleep)
		{
			m_SleepEffect = (Transform)Instantiate(m_SleepEffectPrefab,seleptPos,Quaternion.identity);
			//Make default invisible
			m_SleepEffect.renderer.enabled = false;
		}
		///Posion effects=====
		if (m_PoisionEffectPrefab!= null)
		{
			Vector3 poisionPos = m_Transform.position;
			poisionPos.y+=m_Height;
			m_PoisionEffect = (Transform)Instantiate(m_PoisionEffectPrefab,poisionPos,Quaternion.identity);
			m_PoisionEffect.renderer.enabled = false;
		}
		
		// Registration comes last, after every object the unit needs has been built.
		ActorManager.Inst.AddActor(this);
		
		isIni = true;
	}
	
	/// <summary>
	/// Applies only to player-group units once GameData is ready. The BattleLv2 check runs second,
	/// so lacking it caps the level at 1 even when BattleLv3 is unlocked.
	/// </summary>
	protected virtual void IniUpgradeLevel()
	{
		if (GameData.IsInitialized &&
			m_PlayerGroupID == PlayerController.Inst.m_MyGroupID)
		{
			if (!GameData.IsUnlockKey(GameData.KeyID.BattleLv3))
			{
				m_LvMax = 2;
			}
			
			if (!GameData.IsUnlockKey(GameData.KeyID.BattleLv2))
			{
				m_LvMax = 1;
			}
		}
	}
	
	/// <summary>
	/// A new multiplier more than 0.1 below the current one is ignored while weak. Against a
	/// current 1.3, a new 1.1 is dropped, while 1.25 replaces it and restarts the timer.
	/// </summary>
	public virtual void SetWeak(float weaklength, float weakpower)
	{
		//設定傷害倍率
		if(weakpower < m_WeakDamage-0.1f && m_IsWeak){
		   return; //already weak
		}
		m_IsWeak = true;
		m_WeakTimer = weaklength;
		m_WeakDamage = weakpower;
		m_MeshRenderer.material.color = new Color(1,0.5f,0.5f);
	}
	
	/// <summary>
	/// Counts weakness down and restores the multiplier and tint when it ends.
	/// </summary>
	protected virtual  void UpdateWeak()
	{
		if (!m_IsWeak)
			return;
		///冰退時間控制	
		if (m_WeakTimer > 0)
			m_WeakTimer -= Time.deltaTime;
		if (m_WeakTimer <= 0)
		{
			m_IsWeak = false;
			m_WeakDamage=1f;
			m_MeshRenderer.material.color = m_OriginColor;
		}
	}
	///中毒
	public virtual void SetPoision(float poisionlength, float poisionPhasetime, float damage)
	{
		//設定傷害倍率
		if(damage< m_Poision.damage-0.1f && m_Poision.m_isPoision){
		   return; //already Poisoned
		}
		// Any new poisoning that gets past the guard above restarts both countdowns from the given
		// length and phase time.
		m_Poision.m_isPoision = true;
		m_Poision.m_PoisionLength = poisionlength;
		m_Poision.Timer = poisionlength;
		m_Poision.m_PoisionPhaseTime = poisionPhasetime;
		m_Poision.m_PoisionTimer =poisionPhasetime;
		m_Poision.damage = damage;
		
		if (m_PoisionEffect != null)
			m_PoisionEffect.renderer.enabled = true;
	}
	/// <summary>
	/// Two countdowns run each frame: the phase timer deals damage on every expiry, and the total
	/// timer ends the poisoning. With a phase of 1.5 and a length of 6, about four ticks land.
	/// </summary>
	protected virtual  void UpdatePoision()
	{
		///不判斷就會讓非中毒狀態也會不斷的跑下面的程序
		if (!m_Poision.m_isPoision || !m_Poision.m_canBePoisioned)
			return;
		
		///中毒時間控制
		if (m_Poision.m_PoisionTimer > 0)
			m_Poision.m_PoisionTimer -= Time.deltaTime;
		if (m_Poision.m_PoisionTimer<=0)
		{
			m_Poision.m_PoisionTimer =m_Poision.m_PoisionPhaseTime;
			// Damage goes through SetDamage with the unit itself as the attacker, so weakness
			// scales it and a poison death can trigger EnemyDeath.
			float damage = m_MaxLife*m_Poision.damage;
			SetDamage(this,damage);
		}
		
		///中毒總時間控制
		if (m_Poision.Timer > 0)
			m_Poision.Timer -= Time.deltaTime;
		if (m_Poision.Timer<=0)
		{
			m_Poision.Timer = 0;
			m_Poision.m_isPoision = false;
			//中毒視效
			if (m_PoisionEffect != null)
				m_PoisionEffect.renderer.enabled = false;			
		}
	}
	
	
	/// <summary>
	/// Every per-frame behaviour runs from UpdateAction, which subclasses can override.
	/// </summary>
	void Update()
	{ 
		UpdateAction();
	}
	
	protected virtual void StartAnimation()
	{
		if (m_HasAnimation){
			m_Animator.Play("idle1");
			m_aniName="idle1";	
		}
	}
	
	/// <summary>
	/// A sleeping unit idles with the sleep clip instead of idle1.
	/// </summary>
	protected virtual void PlayIdle()
	{
		if (m_HasAnimation){
			if(m_sleepEffects.m_IsSleep){
				m_Animator.CrossFade("sleep");	
				m_aniName="sleep";	
			}
			else{
				m_Animator.CrossFade("idle1");		
				m_aniName="idle1";	
			}
		}
	}
	
	protected virtual void PlayAttack()
	{
		if (m_HasAnimation){
			///add 7/26 播放攻擊時最一次停止動畫 由動畫重新啟動
			if(m_Animator.IsPlaying("attack")){
				// Stopping first makes each hit replay the attack clip from its start, instead of
				// blending into the one already in progress.
				m_Animator.Stop();
			}
			m_Animator.CrossFade("attack");
			m_aniName="attack";	
		}

	}
	
	
	/// <summary>
	/// Pause and time-stop handling apply only to living units. A unit at 0 life keeps updating, so
	/// its death state can finish even while the game is paused.
	/// </summary>
	protected virtual void UpdateAction()
	{	
		//===========================
		//特殊狀態更新
		//===========================
		//===> Pause function 3/8
		if(m_Life >0){
			// Outside the main game state a living unit does nothing at all this frame.
			if(GameManager.IsState(GameManager.MAIN.Instance) ==false){
				return;
			}
	
			
			// Time stop freezes only units outside the player's group. They are tinted pale blue
			// and skip the rest of the frame.
			if (PlayerController.Inst.m_IsTimeStop  && m_PlayerGroupID != PlayerController.Inst.m_MyGroupID)
			{
				if (!m_state.IsState(Freeze.Inst))
				{
					m_state.SetState(Freeze.Inst);
					m_MeshRenderer.material.color = new Color(0.5f,0.8f,1);
					m_Animator.Stop();	
				}
				return;
			}
			else if (m_state.IsState(Freeze.Inst))
			{
				// Leaving the freeze restores the earlier state, and the weak tint or the original
				// colour. The frame still ends here, so normal updates resume next frame.
				m_state.RevertToPreviousState();
				if(m_IsWeak){m_MeshRenderer.material.color = new Color(1,0.5f,0.5f);}
				else {m_MeshRenderer.material.color = m_OriginColor;}
				return;
			}
		}
		//===========================
		//通常狀態更新
		//===========================
		//===========================
		//睡覺狀態檢查(Wizard effects)
		///如果受到魔法師效果就無法睡覺
		//===========================
		
		//三態切換
		///Normal<==>Freeze
		///Normal<==>Sleep
		
		if(PlayerController.Inst.m_NightPlayMode && m_sleepEffects.m_canSleep && m_Ai == AITypeID.BasicGuard
			 && !m_Affects.m_Affected
			 && GameManager.IsState(GameManager.MAIN.Instance)
			){
			///倒數計時
			///倒數後會睡著
			if(m_sleepEffects.m_sleepTimer > 0 && m_sleepEffects.m_IsSleep==false){
				// Awake phase: once the countdown crosses 0, it is refilled with m_sleepLength and
				// the unit falls asleep.
				m_sleepEffects.m_sleepTimer -= Time.deltaTime;
				if(m_sleepEffects.m_sleepTimer <= 0f){
					///畫面睡覺特效
					m_sleepEffects.m_sleepTimer = m_sleepEffects.m_sleepLength;
					m_sleepEffects.m_IsSleep = true;
					SetSleepEffects(true);
				}
			}
			///睡覺倒數
			///睡覺時間結束後再休醒
			else if(m_sleepEffects.m_IsSleep){
				m_sleepEffects.m_sleepTimer -= Time.deltaTime;
				if(m_sleepEffects.m_sleepTimer <= 0f){
					// SetSleepEffects(false) then refills the timer with m_sleepLength. So after
					// the first cycle the awake periods also last m_sleepLength: with 20 and 5,
					// sleep comes at 20 seconds, then every 5.
					m_sleepEffects.m_sleepTimer = -1;
					m_sleepEffects.m_IsSleep = false;
					///停止睡眠特效
					SetSleepEffects(false);
				}
			}
		}


		
		UpdateWeak();
		UpdatePoision();
		// The unit's old cell is cleared before the state and path finder move it, then the unit
		// is written into its new cell, so it never leaves a stale entry behind.
		UpdateMapData(null);
		m_state.UpdateState();
		m_finder.Update();
		UpdateMapData(this);
		UpdateMesh();
		
		//===========================
		//Drawing
		//===========================		
		
		if (m_PoisionEffect != null)
		{
			Vector3 pos = m_Transform.position;
			pos.y+=m_Height;
			m_PoisionEffect.position = pos;
		}
		
		// Keyed on the prefab, not the instance, because Initialize creates the instance whenever
		// the prefab is set.
		if (m_ShadowObj != null)
		{
			Vector3 pos = m_Transform.position;
			pos.y = 0.01f;
			m_Shadow.position = pos;
			m_Shadow.eulerAngles = m_Transform.eulerAngles;
			m_Shadow.Translate(0,0,m_OffsetZ);			
		}
		
		//LifeBar of a monster
		if (m_LifeBar != null)
		{
			m_LifeBar.SetPosition(m_Transform.position, m_Height);
			// The bar stays visible while the 2 second timer set by SetDamage runs, then hides.
			if(m_isShowLifebar == true){
				m_showLifeBarTimer -= Time.deltaTime;
				if(m_showLifeBarTimer <= 0){
					m_showLifeBarTimer = 0;
					m_isShowLifebar = false;
				}
			}
			m_LifeBar.Show(m_isShowLifebar);
		}

      	#region 自定義路徑
		// Advances through the spawner's waypoints by distance on the XZ plane. With the default
		// tolerance of 0, the strict test below never passes, so the index never advances.
		if (m_Spawner == null || m_TargetIndex >= m_Spawner.m_TargetPosition.Length)
			return;
		Vector3 mya = m_Transform.position;
		mya.y = 0;
		
		Vector3 mytarget = m_Spawner.m_TargetPosition[m_TargetIndex];
		mytarget.y = 0;
		if(Vector3.Distance(mya ,mytarget) < m_moveTolerance)
		{
			m_TargetIndex++;
			
			if(m_TargetIndex < m_Spawner.m_TargetPosition.Length){
				// m_TargetPosition is updated only while waypoints remain. Past the end, the last
				// one stays as the target.
				m_TargetPosition = m_Spawner.m_TargetPosition[m_TargetIndex];
			}
		}	
		#endregion
	}
	
	/// <summary>
	/// The cell comes from truncating the position, so x = 3.9 maps to cell 3 and x = -0.5 to cell
	/// 0. Passing null clears the cell only if it still holds this unit, so another occupant is
	/// kept.
	/// </summary>
	protected virtual void UpdateMapData(ActionBase actor)
	{
		int x = (int)m_Transform.position.x;
		int z = (int)m_Transform.position.z;
		GWUtility.MapData md = GWUtility.Instance.GetData(x, z);
		///For error case
		if(md==null){
			return;
		}
		if (actor == null)
		{
			if (md.actor == this)
				md.actor = null;
		}
		else
		{
			md.actor = actor;
			
		}
		// Flying units, and calls that only clear the cell, skip the water and land height logic.
		if (m_fly || actor == null)
		    return;
		
		///===================================
		///控制在水面上的水陸切換
		///===================================
		Vector3 pos = m_Transform.position;
		// On land the unit rises 3 units per second until y reaches 0, and gets back its saved
		// defense type and its shadow.
		if (md.fieldtype != GWUtility.MapData.FieldTypeID.CanNotStandWater)
		{
			pos.y += 3 * Time.deltaTime;
			if (pos.y > 0)
				pos.y = 0;
			m_Transform.position = pos;
			
			m_InWater = false;
			m_DefenseType = m_OldDefenseType;
			if (m_Shadow != null)
				m_Shadow.renderer.enabled = true;
		}
		else
		{
			// On water the unit counts as Waterforce. It sinks at 0.3 per second on a
			// down-to-water cell and 0.6 per second elsewhere, but no lower than m_InWaterHeight.
			m_InWater = true;
			m_DefenseType = DefenseTypeID.Waterforce;
			if (m_Shadow != null)
				m_Shadow.renderer.enabled = false;
			
			// On an up-to-land cell it instead rises 0.5 per second, to at most -0.1.
			if (!md.m_UpToLand)
			{
				if (md.m_DownToWater)
				{
					pos.y -= 0.3f * Time.deltaTime;
				}
				else
				{
					pos.y -= 0.6f * Time.deltaTime;
				}
				if (pos.y < m_InWaterHeight)
					pos.y = m_InWaterHeight;
			}
			else
			{
				pos.y += 0.5f * Time.deltaTime;
				if (pos.y > -0.1f)
					pos.y = -0.1f;
			}
			
			m_Transform.position = pos;
		}
	}
	
	
	public void SetGroup(PlayerGroupID group)
	{
		m_PlayerGroupID = group;
	}
	
	/// <summary>
	/// Empty here, left for subclasses to override.
	/// </summary>
	public virtual void SetRideType(int val)
	{}
	
	#region LookAtTarget
	protected virtual void LookAtTarget()
	{
		if (m_AttackTarget == null)
			return;
		
		// Only the yaw changes. RotateToTarget turns at most m_RotSpeed multiplied by deltaTime
		// this frame.
		float myAngle = m_finder.RotateToTarget(GWUtility.VectorToFloat(m_Transform.position), GWUtility.VectorToFloat(m_AttackTarget.m_Transform.position), m_Transform.eulerAngles.y, m_RotSpeed * Time.deltaTime);
		m_Transform.eulerAngles = new Vector3(0, myAngle, 0);
	}
	#endregion
	//===========================
	//獲取傷血狀態 add 3/8 Upgrad增加防禦力
	//===========================
	public virtual void SetDamage(ActionBase actor, float damage)
	{
		// Hits on a unit already at or below 0.1 life are ignored, so the death state is entered
		// only once.
		if (m_Life <= 0.1f)
			return;
		
		
		if (actor != null)
		{
			// The attacker's price change is copied only while the current value is positive, so a
			// 0 stays 0.
			if(m_MyPriceChange >0)
				m_MyPriceChange = actor.m_PriceChange;
		}
		
		if (m_AttackedEffect != null && m_damEffect == null)
		{
			Vector3 pos = m_Transform.position;
			pos.y += 0.5f;
			m_damEffect = (Transform)Instantiate(m_AttackedEffect, pos,Quaternion.identity);
		}
		
		// Recorded on every hit, including a null attacker, so the death state credits whoever
		// landed the last hit.
		m_DirectEnemy = actor;
		///==========================================
		///被吃winter魔法時影響傷害倍率
		///==========================================
		float defenceRate=1f;
		if(m_IsWeak){
			defenceRate = m_WeakDamage;
			}
		// Example: a hit of 2 on a unit weakened with a multiplier of 1.3 removes 2.6 life.
		m_Life -= damage * defenceRate;
		if (m_Life < 0.1f)
			m_Life = 0;
		
		if (m_LifeBar != null)
		{
			m_LifeBar.UpdateLife(m_Life, m_MaxLife);
			//add 2010/9/5 受傷血條顯示條件
			m_isShowLifebar = true;
			m_showLifeBarTimer = 2f;
		}
		
		if (m_Life <= 0)
		{
			if (m_DeathSound != null && GameData.EnableSound)
				m_audio.PlayOneShot(m_DeathSound);
			
			if (m_DeathEffect != null)
			{
				Vector3 pos = m_Transform.position;
				pos.y += m_Height;
				Instantiate(m_DeathEffect, pos, Quaternion.identity);
			}
			
			// The death sound and effect play here, once, before the state change.
			m_state.SetState(EnemyDeath.Inst);
		}
		else
		{
			// Only flying units blend the hurt clip, and not during time stop.
			if (m_HasAnimation && !PlayerController.Inst.m_IsTimeStop && m_fly)
				m_Animator.Blend("hurt");
		}
	}
	///睡覺控制
	protected void SetSleepEffects(bool issleep)
	{
		// Going to sleep swaps in the sleep clip through PlayIdle. Waking also resets the timer
		// and the flag, even if the caller already did.
		if(issleep){
			m_SleepEffect.renderer.enabled = true;
			//add 7/26 升級後，攻擊到一半睡著的處理
			PlayIdle();
		}
		else{
			PlayIdle();
			m_SleepEffect.renderer.enabled = false;
			//=========
			//防錯
			//=========
			m_sleepEffects.m_sleepTimer = m_sleepEffects.m_sleepLength;
			m_sleepEffects.m_IsSleep = false;
		}
		
	}
	
	/// <summary>
	/// Shows the range marker only while selected, and returns the unit for chaining. It needs an
	/// attack area, which only exists when the prefab was set.
	/// </summary>
	public ActionBase SetSelect(bool select)
	{
		m_IsSelected = select;
		if (select)
		{
			m_AttackArea.renderer.enabled = true;
		}
		else
		{
			m_AttackArea.renderer.enabled = false;
		}
		return this;
	}
	
	/// <summary>
	/// Destroys every object Initialize spawned, releases the path finder's data and frees the map
	/// cell, then lets the base class destroy the unit.
	/// </summary>
	public override void DestroyMe()
	{
		if (m_ShadowObj != null)
			Destroy(m_Shadow.gameObject);
		//sleepEffect add 25/07
		if(m_SleepEffect != null)
			Destroy(m_SleepEffect.gameObject);
		if(m_PoisionEffect != null)
			Destroy(m_PoisionEffect.gameObject);
		
		if (m_AttackAreaPrefab != null)
			Destroy(m_AttackArea.gameObject);
		
		if (m_finder != null)
		{
			bool valid = true;
			
			int x = (int)m_Transform.position.x;
			int z = (int)m_Transform.position.z;
			GWUtility.MapData md = GWUtility.Instance.GetData(x, z);
			if (md != null)
			{
				// A unit standing on a guard position clears its path finder with false instead of
				// true.
				if (md.fieldtype == GWUtility.MapData.FieldTypeID.GuardPosition)
					valid = false;
			}
			
			m_finder.Clear(valid);
		}
		
		UpdateMapData(null);
		
		if (m_LifeBar != null)
			Destroy(m_LifeBar.gameObject);
		
		base.DestroyMe();
	}
	
	public void SetTargetPos(Vector3 pos)
	{
		m_TargetPosition = pos;		
	}
	
	
	
	///====================================================================================================
	///檢查是否可以攻擊怪
	///1.Findway=>FindTarget=>enterMove(因為enemyMove要尋找目標取否者target永遠為null)
	///2.enterMove.PlayAttackAni
	///3.DoAttack
	///====================================================================================================
	protected virtual bool FindWay()
	{
		// Both points are flattened, so height differences from water do not count. Already within
		// 0.1 of the target means there is no way to build.
		Vector3 target = m_TargetPosition;
		target.y = 0;
		Vector3 me = m_Transform.position;
		me.y = 0;
		
		if (Vector3.Distance(target, me) < 0.1f) 
		{
			return false;
		}
		// When an enemy is found within search range, the path leads to that enemy instead of the
		// waypoint.
		if (SearchTarget())
		//修改AI的導向targer位子
		{
			target = m_AttackTarget.m_Transform.position;
		}
		float[] feetTarget = m_finder.LocateTarget(GWUtility.VectorToFloat(m_Transform.position), GWUtility.VectorToFloat(target), 1);
		
		if (feetTarget == null)
		{
			m_HasWay = false;
			return false;
		}	
		// m_Penetration is handed to the path builder, and m_HasWay records the outcome for
		// IsSearchPossible.
		bool check = m_finder.BuildPathEx(GWUtility.VectorToFloat(m_Transform.position), feetTarget, m_MaxNode, m_Penetration);
		if (check)
		{
			m_HasWay = true;
			return true;
		}
		
		m_HasWay = false;
		return false;
	}
	
	#region SearchTargetArea
	/// <summary>
	/// Scans square rings around the unit's cell, first on the fly map and then on the ground,
	/// using path length for distance. In each ring it stops at the first enemy CheckTarget
	/// accepts. A hit on the fly map skips the ground pass.
	/// </summary>
	protected virtual bool SearchTarget()
	{
		ActionBase attacktarget = null;
		m_AttackTarget = null;
		int mex 		= (int)m_Transform.position.x; 
		int mez 		= (int)m_Transform.position.z; 
		// Ring j covers all 8 * j cells at grid distance j: the 4 axis cells, then for each k
		// below j the 8 off-axis cells, then the 4 corners. Ring 1 is the 8 neighbours.
		int step 		= Mathf.CeilToInt(m_SearchDist);
		float enenearest 	= -1;
		//'下'且'有翅膀'=1
		for (int fly = 1; fly >=0 ; fly--) 
		{
			float templife = -1;
			// The ring loop ends as soon as a ring yields a positive path length.
			for (int j = 1; j < step+1 && templife <= 0; j++) 
			{
				for (int i = -1; i < 2; i++) 
				{
					if (i == 0) 
						continue;
					///target設定會影響到UpdateMesh 怪物的轉向上，所以值需要被暫存起來
					templife = CheckTarget(mex + j * i, mez, fly);
					if (templife > 0)
						break;
					
					templife =CheckTarget(mex, mez + j * i, fly);
					if (templife > 0)
						break;
				}
				
				for (int k = 1; k < j + 1 && templife <= 0; k++) 
				{
					for (int i = -1; i < 2; i++) 
					{
						if (i == 0) 
							continue;
						// For k below j, the four calls (with i at plus and minus 1) give the 8
						// cells off the axes. When k equals j, the two calls give the 4 corners.
						if (k != j) 
						{
							templife = CheckTarget(mex + j * i, mez + k * i, fly);
							if (templife > 0)
								break;
							
							templife = CheckTarget(mex + k * i, mez + j * i, fly);
							if (templife> 0)
								break;
							

							templife = CheckTarget(mex - j * i, mez + k * i, fly);
							if (templife > 0)
								break;
							
							templife = CheckTarget(mex - k * i, mez + j * i, fly);
							if (templife > 0)
								break;						
						} 
						else 
						{
							templife = CheckTarget(mex + k * i, mez + k * i, fly);
							if (templife > 0)
								break;
							
							templife = CheckTarget(mex - k * i, mez + k * i, fly);
							if (templife > 0)
								break;
						}
					}
				}
			}
			
			// templife holds the path length returned by CheckTarget. m_AttackTarget still points
			// at the unit that produced it.
			if (templife > 0)
			{
				//Pick out then nearest
				if (templife < enenearest || enenearest < 0)
				{
					enenearest = templife;
					attacktarget = m_AttackTarget;
				}
			}
			
			if(attacktarget != null){
				break;
			}
		}
		///Put the nearest to attact target
		m_AttackTarget = attacktarget;
		
		if (m_AttackTarget != null)
			return true;
		return false;
	}
	/// <summary>
	/// 為了方式遊戲看到自己的攻擊範圍
	/// </summary>
	void OnDrawGizmos() {
		// Draws the same ring cells SearchTarget visits as flat cubes, offset by half a cell to
		// each cell's centre: ring 1 blue, ring 2 green, ring 3 and beyond grey.
		if (!m_debug) return;
		
		int mex = (int)m_Transform.position.x;
		int mez = (int)m_Transform.position.z;
		int step = Mathf.CeilToInt(m_SearchDist);

		float h = 0.1f;
		int i = 0;
		for (int j = 1; j < step + 1; j++) 
		{
			if (j == 1)
				Gizmos.color = Color.blue;
			else if (j == 2)
				Gizmos.color = Color.green;
			else if (j == 3)
				Gizmos.color = Color.grey;
			
			for (int k = -1; k < 2; k++) {
				if (k == 0)
					continue;
				
				Gizmos.DrawCube(new Vector3(mex + j * k + 0.5f, h, mez + 0.5f), new Vector3(1, h + 0.1f, 1));
				
				Gizmos.DrawCube(new Vector3(mex + 0.5f, h, mez + j * k + 0.5f), new Vector3(1, h + 0.1f, 1));
				i += 2;
			}
			
			for (int k = 1; k < j + 1; k++) {
				for (int l = -1; l < 2; l++) {
					if (l == 0)
						continue;
					
					if (k != j) {
						Gizmos.DrawCube(new Vector3(mex + j * l + 0.5f, h, mez + k * l + 0.5f), new Vector3(1, h + 0.1f, 1));
						
						Gizmos.DrawCube(new Vector3(mex + k * l + 0.5f, h, mez + j * l + 0.5f), new Vector3(1, h + 0.1f, 1));
						
						Gizmos.DrawCube(new Vector3(mex - j * l + 0.5f, h, mez + k * l + 0.5f), new Vector3(1, h + 0.1f, 1));
						
						Gizmos.DrawCube(new Vector3(mex - k * l + 0.5f, h, mez + j * l + 0.5f), new Vector3(1, h + 0.1f, 1));						
						i += 4;
					} else {
						Gizmos.DrawCube(new Vector3(mex + k * l + 0.5f, h, mez + k * l + 0.5f), new Vector3(1, h + 0.1f, 1));
						
						Gizmos.DrawCube(new Vector3(mex - k * l + 0.5f, h, mez + k * l + 0.5f), new Vector3(1, h + 0.1f, 1));
						i += 2;
					}
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Returns the path length to an enemy in the given cell, or -1 when the cell is empty, holds
	/// an ally, the type filters reject it, it is dead, or no path exists. Map number 0 reads the
	/// ground map and any other value the fly map.
	/// </summary>
	protected float CheckTarget(int ix, int iz, int mapnumber)
	{
		///Retrun Nagetive number for default
		float myDist = -1;
		
		GWUtility.MapData md = null;
		if(mapnumber == 0)
			md = (GWUtility.MapData)GWUtility.Instance.GetData(ix, iz);
		else 
			md = (GWUtility.MapData)GWUtility.Instance.m_flymap.GetData(ix, iz);
		
		if (md == null || md.actor == null)
			return myDist;
		ActionBase oactor = (ActionBase)md.actor;
		///不可以攻擊同組的
		if (oactor.m_PlayerGroupID == m_PlayerGroupID)
			return myDist;
		
		///檢查防禦型態
		if (!IsAttackPossible(oactor.m_DefenseType))
			return myDist;
		///檢查搜尋可能性
		if (!IsSearchPossible(oactor.m_DefenseType))
			return myDist;
		if (oactor.m_Life <= 0)
			return myDist;
		
		///檢查路徑可行性
		float dist = m_finder.SearchPath(GWUtility.VectorToFloat(m_Transform.position), GWUtility.VectorToFloat(oactor.m_Transform.position), (int)m_SearchDist * 8);
		if (dist < 0)
			return myDist;

		m_AttackTarget = (ActionBase)md.actor;
		return dist;
	}
	#region FindTarget
	/// <summary>
	/// Picks an enemy within attack range. In the first ring that holds any, the lowest-life one
	/// wins. A ground candidate replaces an air one only when it is closer, unless
	/// m_AttackFlyPriority keeps the air target. A sleeping unit never finds one.
	/// </summary>
	protected virtual bool FindTarget()
	{
		if(m_sleepEffects.m_IsSleep){
			return false;
		}
		
		ActionBase attacktarget = null;
		m_AttackTarget = null;
		int mex 		= (int)m_Transform.position.x;
		int mez 		= (int)m_Transform.position.z;
		// Uses the attack distance for the ring count, so a unit attacks only what is in reach,
		// while SearchTarget looks farther out with the search distance.
		int step 		= Mathf.CeilToInt(m_AttackDist);
		float enenearest 	= -1;
		float templife 	= -1;
		
		float tempdist = 0;

		//'下'且'有翅膀'=1
		for (int fly = 1; fly >=0 ; fly--) 
		{
			// Each map pass starts fresh. tempdist is passed by ref as the lowest life accepted so
			// far, with 0 meaning none yet.
			templife = -1;
			tempdist = 0;
			float shortestlife31 = -1;
			bool airFound = false;
			#region Air
			///air屬空軍特有技能
			///在找地面時會跳過檢查
			if(fly == 1 && m_fly == true){
				// A flying unit first checks its own cell on the fly map, and when that holds a
				// target it is recorded and the ring scan is skipped.
				templife = CanAttackTarget(mex,mez,fly,ref tempdist);
				shortestlife31 = templife;
				airFound = templife > 0;
			}
			#endregion
			///由中間往外尋找敵人!
			///檢查的目標不同(找地面的跟找天空的)
			for (int j = 1; j < step + 1 && !airFound; j++) 
			{
				// Axis cells come first. If any is accepted, the ring ends before its off-axis
				// cells.
				for (int i = -1; i < 2; i++) 
				{
					if (i == 0) 
						continue;
					templife = CanAttackTarget(mex + j * i, mez,fly,ref tempdist);
					if(templife >= 0)
						shortestlife31 = templife;
					
					templife = CanAttackTarget(mex, mez + j * i,fly,ref tempdist);
					if(templife >= 0)
						shortestlife31 = templife;

				}
				if(shortestlife31 >= 0)
					break;
				// The life bar for acceptance is reset before the off-axis cells of the same ring
				// are checked.
				tempdist = 0;
				for (int k = 1; k < j + 1; k++) 
				{
					for (int i = -1; i < 2; i++) 
					{
						if (i == 0) 
							continue;
						
						if (k != j) 
						{
							templife = CanAttackTarget(mex + j * i, mez + k * i,fly,ref tempdist);
							if(templife >= 0)
								shortestlife31= templife;
							
						    templife = CanAttackTarget(mex + k * i, mez + j * i,fly,ref tempdist);
							if(templife >= 0)
								shortestlife31 = templife;
							
							
							templife = CanAttackTarget(mex - j * i, mez + k * i,fly,ref tempdist);
							if(templife >= 0)
								shortestlife31 = templife;
							
						    templife = CanAttackTarget(mex - k * i, mez + j * i,fly,ref tempdist);
							if(templife >= 0)
								shortestlife31 = templife;
						} 
						else 
						{
							templife = CanAttackTarget(mex + k * i, mez + k * i,fly,ref tempdist);
							if(templife >= 0)
								shortestlife31 = templife;
							
							templife = CanAttackTarget(mex - k * i, mez + k * i,fly,ref tempdist);
							if(templife >= 0)
								shortestlife31 = templife;
						}
					}
				}
				if(shortestlife31 >= 0)
					break;
			}
			
			// shortestlife31 holds the distance of the last accepted, and so lowest-life,
			// candidate of the pass.
			if (shortestlife31 >= 0)
			{
				//Pick out then nearest
				if (shortestlife31 < enenearest || enenearest < 0)
				{
					enenearest= shortestlife31;
					attacktarget = m_AttackTarget;
				}
			}
			///can not find action at space
			///change to detect grand
			if(attacktarget != null && m_AttackFlyPriority){
				break;
			}
		}
		
		//Put the nearest to attact target
		if (attacktarget != null)
			m_AttackTarget = attacktarget;
		else 
			return false;
		
		return true;
	}
	
	/// <summary>
	/// Accepts an enemy when it is in range and has less life than actorlife, or when actorlife is
	/// 0. It then lowers actorlife, records the target and returns the distance. Otherwise it
	/// returns -1.
	/// </summary>
	protected float CanAttackTarget(int tx,int tz, int mapnumber, ref float actorlife){
		float myDist = -1;
		
		GWUtility.MapData md = null;
		///myDist = 物件與我的距離
		if(mapnumber == 0){
			md = (GWUtility.MapData)GWUtility.Instance.GetData(tx, tz);
		}
		else {
			md = (GWUtility.MapData)GWUtility.Instance.m_flymap.GetData(tx, tz);
		}
		
		if (md == null || md.actor == null)
			return myDist;
		
		ActionBase oactor = (ActionBase)md.actor;
		///不可以攻擊同組的
		if (oactor.m_PlayerGroupID == m_PlayerGroupID)
			return myDist;
		///檢查防禦型態
		if (!IsAttackPossible(oactor.m_DefenseType))
			return myDist;
		///檢查死亡(動畫未播完)
		if (oactor.m_Life <= 0)
			return myDist;
		
		
		///算單純距離
		Vector3 myseat = m_Transform.position;
		myseat.y=0;
		Vector3 ownseat= oactor.m_Transform.position;
		ownseat.y = 0;
		///容許的誤差值超過1格
		bool near = false;
		// Any enemy in a neighbouring cell counts as in range. With an attack distance of 0.5, a
		// diagonal neighbour about 1.41 away is still hit.
		if(Math.Abs((int)myseat.x - (int)ownseat.x) <= 1 &&
			Math.Abs((int)myseat.z - (int)ownseat.z) <= 1
			){
			near = true;
		}
		myseat.y=0;
		ownseat.y=0;
		myDist = Vector3.Distance(myseat,ownseat);
	

		if(myDist < m_AttackDist || near){
			// A strictly lower life is needed to replace an earlier candidate. A tie keeps the
			// first.
			if(oactor.m_Life < actorlife || actorlife == 0){
				actorlife = oactor.m_Life;
				m_AttackTarget = (ActionBase)md.actor;
				return myDist;
			}
		}
		return -1;
	}
	#endregion
	
	/// <summary>
	/// Applies one hit to the current target: plays the sound, weighs power against the target's
	/// defense type and passes the price change along before the damage.
	/// </summary>
	protected virtual void DoAttack()
	{
		if (m_AttackTarget == null)
			return;
		
		if (m_AttckSound != null && GameData.EnableSound)
			m_audio.PlayOneShot(m_AttckSound);
		///Mod 3/8 武器防禦類型攻擊類型進行攻擊還價
		float power = GetAttackValue(m_AttackTarget.m_DefenseType);
		m_AttackTarget.m_MyPriceChange = m_PriceChange;
		m_AttackTarget.SetDamage(this, power);
	}
	
	/// <summary>
	/// Refunds GetSale scaled by the share of waves left. A sale worth 30 at wave 2 of 10 returns
	/// 24 meat, then the unit is destroyed.
	/// </summary>
	public int Sale()
	{ 
		int sell = GetSale();
		float ratio = 1-(float)BattleManager.Inst.m_CurrentWave/(float)BattleManager.Inst.m_TotalWaveCout;
		
		///limit the ratio doesn't be 0 value.
		if(ratio <0.01){
			// Ratios under 0.01, including negative ones past the last wave, refund nothing.
			ratio =0;
		}
		
		int revive = (int)(sell*ratio);
		PlayerController.Inst.UpdateMeat(this, revive);
		DestroyMe();
		return revive;
	}
	
	///measn in battle
	public bool CanUpgrade()
	{
		// Upgrading needs room under the cap, a listed price for the current level, and enough
		// meat to pay it.
		if (m_Lv>=m_LvMax)
			return false;
		if (m_UpgradeCost.Length <= m_Lv)
			return false;
		
		int meat = PlayerController.Inst.m_Meat;
		if (meat < m_UpgradeCost[m_Lv])
			return false;
		return true;
	}
	
	/// <summary>
	/// Price of the next level, or 0 when m_UpgradeCost has no entry for it. The level cap is not
	/// checked here.
	/// </summary>
	public int GetUpgrade()
	{
		if (m_UpgradeCost.Length <= m_Lv)
			return 0;
		return m_UpgradeCost[m_Lv];
	}
	
	public int GetSale()
	{
		// Sums the base cost and every upgrade paid so far. At level 3 with a cost of 10 and
		// entries 1 and 2 at 15 and 25, the sale is worth 50.
		int sell = m_Cost;
		for (int i=1; i<m_Lv; i++)
			sell += m_UpgradeCost[i];
		return sell;
	}
	
	/// <summary>
	/// Raises up to i levels, stopping at m_LvMax, and grows each stat by its UpgradeScale fraction
	/// per level. It then swaps in that level's model and carries over the playing clip and its
	/// time.
	/// </summary>
	public virtual void UpgradLevel(int i)
	{
		if (m_Lv >= m_LvMax)
			return;
		
		// Upgrades applied before Initialize record the original speeds here and play no sound or
		// effect.
		if (!isIni)
		{
			m_OriginalAttSpeed = m_AttackSpeed;
			m_OriginalRunSpeed = m_MoveSpeed;
		}
		
		if (m_UpgradeSound != null && isIni)
		{
			if (GameData.EnableSound)
				m_audio.PlayOneShot(m_UpgradeSound);
			if (m_UpgradeEffect != null)
			{
				Vector3 pos = m_Transform.position;
				pos.y += 0.75f;
				Instantiate(m_UpgradeEffect, pos, Quaternion.identity);
			}
		}
		
		int param0 = m_Lv;
		for (int j=param0; j<param0+i; j++)
		{
			m_Lv++;
			// Life grows by the same fraction as max life and is capped at it. At 4 of 5 with 0.1,
			// max life becomes 5.5 and life 4.4.
			m_MaxLife += m_MaxLife * m_UpgradeScale.m_life;
			m_Life += m_Life * m_UpgradeScale.m_life;
			if (m_Life > m_MaxLife)
				m_Life = m_MaxLife;
			m_Power += m_Power * m_UpgradeScale.m_power;
			m_MoveSpeed += m_MoveSpeed * m_UpgradeScale.m_moveSpeed;
			m_AttackDist += m_AttackDist * m_UpgradeScale.m_attackDist;
			m_AttackSpeed += m_AttackSpeed * m_UpgradeScale.m_attackSpeed;
			///Magic and its power===================
			m_weakProbability += m_UpgradeScale.m_WeakMagicProbability;
			// See m_weakProbability for how these three grow per level.
			m_WeakPower+=m_WeakPower*m_UpgradeScale.m_WeakMagicPower;
			m_weakTimeLength+=m_weakTimeLength*m_UpgradeScale.m_WeakMagicTime;
			///======================================
			if (m_Lv >= m_LvMax)
				break;		
		}
		
		// The range marker is rescaled to the new attack distance once it exists.
		if (m_AttackAreaPrefab != null && isIni)
		{
			m_AttackArea.localScale = new Vector3(m_AttackDist*2,1,m_AttackDist*2);
		}
		
		if (m_Lv-1 < m_UpgradModelPrefabs.Length)
		{
			DestroyMesh();
			
			if(m_aniName.Length == 0){
				m_aniName = "idle1";
			}
			
			// The clip time is read from the old animator before the new model replaces it.
			float myAniTime = 0;
			if (m_Animator != null)
				myAniTime = m_Animator[m_aniName].time;
			
			if (m_UpgradModelPrefabs[m_Lv-1] != null)
			{
				m_Mesh = (Transform)Instantiate(m_UpgradModelPrefabs[m_Lv-1], transform.position, transform.rotation);
				m_MeshRenderer = m_Mesh.GetComponentInChildren<Renderer>();
				m_Animator = m_Mesh.animation;
				m_Animator.Play(m_aniName);
				m_Animator[m_aniName].time = myAniTime;
			}
		}
		
		// Multiplies the run clip's current speed by m_MoveSpeed / m_OriginalRunSpeed, so the legs
		// keep up with the faster movement.
		if (m_Animator != null && m_Animator["run"] != null)
			m_Animator["run"].speed = m_Animator["run"].speed * (m_MoveSpeed / m_OriginalRunSpeed) ;
	}
	
	/// <summary>
	/// Base power is m_Power plus m_WPower plus m_Power multiplied by the wizard factor, then
	/// multiplied by the BattleManager weight for this battle type against the target's defense
	/// type. Power 2 with a factor of 0.5 gives 3, and a Melee weight of 0.5 against heavy armour
	/// brings it to 1.5.
	/// </summary>
	public virtual  float GetAttackValue(DefenseTypeID typeid)
	{
		float power = m_Power + m_WPower + m_Power * m_Affects.m_power;
		// A Default battle type, or a Default defense type, returns the base power unweighted.
		if (m_BattleType == BattleTypeID.Melee)
		{
			if (typeid == DefenseTypeID.LightArmored)
				power *= BattleManager.Inst.m_MeleeWeigth.LightArmored;
			else if (typeid == DefenseTypeID.HeavyArmored)
				power *= BattleManager.Inst.m_MeleeWeigth.HarveyArmored;
			else if (typeid == DefenseTypeID.Airforces)
				power *= BattleManager.Inst.m_MeleeWeigth.Airforces;
			else if (typeid == DefenseTypeID.Building)
				power *= BattleManager.Inst.m_MeleeWeigth.Building;
			else if (typeid == DefenseTypeID.Waterforce)
				power *= BattleManager.Inst.m_MeleeWeigth.Water;
		}
		else if (m_BattleType == BattleTypeID.LongRange)
		{
			if (typeid == DefenseTypeID.LightArmored)
				power *= BattleManager.Inst.m_LongRangeWeigth.LightArmored;
			else if (typeid == DefenseTypeID.HeavyArmored)
				power *= BattleManager.Inst.m_LongRangeWeigth.HarveyArmored;
			else if (typeid == DefenseTypeID.Airforces)
				power *= BattleManager.Inst.m_LongRangeWeigth.Airforces;
			else if (typeid == DefenseTypeID.Building)
				power *= BattleManager.Inst.m_LongRangeWeigth.Building;
			else if (typeid == DefenseTypeID.Waterforce)
				power *= BattleManager.Inst.m_LongRangeWeigth.Water;	
		}
		else if (m_BattleType == BattleTypeID.Magic)
		{
			if (typeid == DefenseTypeID.LightArmored)
				power *= BattleManager.Inst.m_MagicWeigth.LightArmored;
			else if (typeid == DefenseTypeID.HeavyArmored)
				power *= BattleManager.Inst.m_MagicWeigth.HarveyArmored;
			else if (typeid == DefenseTypeID.Airforces)
				power *= BattleManager.Inst.m_MagicWeigth.Airforces;
			else if (typeid == DefenseTypeID.Building)
				power *= BattleManager.Inst.m_MagicWeigth.Building;
			else if (typeid == DefenseTypeID.Waterforce)
				power *= BattleManager.Inst.m_MagicWeigth.Water;	
		}
		else if (m_BattleType == BattleTypeID.Destroy)
		{
			if (typeid == DefenseTypeID.LightArmored)
				power *= BattleManager.Inst.m_DestroyWeigth.LightArmored;
			else if (typeid == DefenseTypeID.HeavyArmored)
				power *= BattleManager.Inst.m_DestroyWeigth.HarveyArmored;
			else if (typeid == DefenseTypeID.Airforces)
				power *= BattleManager.Inst.m_DestroyWeigth.Airforces;
			else if (typeid == DefenseTypeID.Building)
				power *= BattleManager.Inst.m_DestroyWeigth.Building;
			else if (typeid == DefenseTypeID.Waterforce)
				power *= BattleManager.Inst.m_DestroyWeigth.Water;	
		}
		else if (m_BattleType == BattleTypeID.Water)
		{
			if (typeid == DefenseTypeID.LightArmored)
				power *= BattleManager.Inst.m_WaterWeigth.LightArmored;
			else if (typeid == DefenseTypeID.HeavyArmored)
				power *= BattleManager.Inst.m_WaterWeigth.HarveyArmored;
			else if (typeid == DefenseTypeID.Airforces)
				power *= BattleManager.Inst.m_WaterWeigth.Airforces;
			else if (typeid == DefenseTypeID.Building)
				power *= BattleManager.Inst.m_WaterWeigth.Building;
			else if (typeid == DefenseTypeID.Waterforce)
				power *= BattleManager.Inst.m_WaterWeigth.Water;	
		}
		return power;
	}
	
	/// <summary>
	/// Maps each defense type to its m_AttackPossible flag. Any other value is refused.
	/// </summary>
	public virtual bool IsAttackPossible(DefenseTypeID typeid)
	{
		if (typeid == DefenseTypeID.Default)
		{
			if (m_AttackPossible.Default)
				return true;
			return false;
		}
		else if (typeid == DefenseTypeID.LightArmored)
		{
			if (m_AttackPossible.LightArmored)
				return true;
			return false;		
		}
		else if (typeid == DefenseTypeID.HeavyArmored)
		{
			if (m_AttackPossible.HarveyArmored)
				return true;
			return false;		
		}
		else if (typeid == DefenseTypeID.Airforces)
		{
			if (m_AttackPossible.Airforces)
				return true;
			return false;		
		}
		else if (typeid == DefenseTypeID.Building)
		{
			if (m_AttackPossible.Building)
				return true;
			return false;		
		}
		else if (typeid == DefenseTypeID.Waterforce)
		{
			if (m_AttackPossible.Water)
				return true;
			return false;		
		}
		return false;
	}
	
	/// <summary>
	/// Same mapping over m_SearchPossible, with no Waterforce branch, so units in water fail this
	/// filter while a path exists. Without a path, every type passes.
	/// </summary>
	public virtual bool IsSearchPossible(DefenseTypeID typeid)
	{
		///Add 10/08/13 To jump out the source=>human has can not back than can not go to the way point.
		if(!m_HasWay){
			return true;
		}
		
		if (typeid == DefenseTypeID.Default)
		{
			if (m_SearchPossible.Default)
				return true;
			return false;
		}
		else if (typeid == DefenseTypeID.LightArmored)
		{
			if (m_SearchPossible.LightArmored)
				return true;
			return false;		
		}
		else if (typeid == DefenseTypeID.HeavyArmored)
		{
			if (m_SearchPossible.HarveyArmored)
				return true;
			return false;		
		}
		else if (typeid == DefenseTypeID.Airforces)
		{
			if (m_SearchPossible.Airforces)
				return true;
			return false;		
		}
		else if (typeid == DefenseTypeID.Building)
		{
			if (m_SearchPossible.Building)
				return true;
			return false;		
		}
		
		return false;
	}
	//Add 2/8 Wizard affect to not afflicate again when wizard affect.
	public void AddWizardAffect(WizardEffects affect){
		// A wizard buff applies only once until removed, and never to a unit marked as not
		// affectable.
		if(!m_Affects.m_CanAffected || m_Affects.m_Affected){return;}
		//睡覺錯誤排除
		if(m_sleepEffects.m_IsSleep){
			// Waking here resets the sleep countdown, but SetSleepEffects(false) then overwrites
			// it with m_sleepLength.
			m_sleepEffects.m_sleepTimer = m_sleepEffects.m_sleepPhaseTime;
			m_sleepEffects.m_IsSleep = false;
			SetSleepEffects(false);
			
		}
		// Copies the buff's values. The factor feeds GetAttackValue and the speed bonus feeds the
		// attack interval.
		m_Affects.m_power = affect.m_power;
		m_Affects.m_attackSpeed = affect.m_attackSpeed;
		m_Affects.m_Affected = true;
	}
	//Add 2/8 Wizard affect to not afflicate again when wizard affect.
	public void RemovedWizardAffect(WizardEffects affect){
		// Removing the buff zeroes both bonuses, which also lets the sleep cycle in UpdateAction
		// run again.
		if(!m_Affects.m_CanAffected || !m_Affects.m_Affected){return;}
		m_Affects.m_power = 0;
		m_Affects.m_attackSpeed = 0;
		m_Affects.m_Affected = false;	
	}
	
	#endregion

}
