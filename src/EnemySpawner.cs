/*
 * Spawns one wave of enemies at a time from this object's position, on command from BattleManager.
 * Each EnemyWave holds up to 15 enemy type slots, which Ini turns into the m_Enemies array.
 * ProduceEnemies selects a wave, rewinds its counter and starts spawning. Update then spawns one
 * slot per timer step, every m_TimePeriod seconds, until the list is walked. Each spawned enemy
 * gets this spawner's group, the first target position and the wave's upgrade level, and its cost
 * is added to the game's meat total.
 */
using UnityEngine;

[AddComponentMenu("Game/Spawn/EnemySpawner")]
public class EnemySpawner : MonoBehaviour {
    public enum SPAWN_ENEMY
    {
        /// <summary>
        /// The value -1 marks an empty slot. Real types start at 0 and are used directly as indices
        /// into Enemies, so their order has to match that array.
        /// </summary>
        _ = -1,

        BASIC1,
        BASIC2,
        BASIC3,
              
        Middle1,
        Middle2,
        Middle3,

        Boss1,
        Boss2,
        Boss3,
        
        Fly1,
        Fly2,
        Fly3,

        BASIC4,
        BASIC5,

        Middle4,
        Middle5,

        Fly4,
        Fly5,

		FrogKing,
		FlyKing,
    }

	[System.Serializable]
    public class EnemyWave {        
		public const int MAX_ENEMY = 15;
		public int m_UpgradeLevel = 0;
		/// <summary>
		/// Not serialized, so it starts at zero on load; ProduceEnemies also resets it before each
		/// run of the wave.
		/// </summary>
		[System.NonSerialized]
		public int m_Counter=0;
        public int m_EnemyCount = 0;
		
        public float m_StartTime = 1f;        
		public float m_TimePeriod = 1f;
        

        public SPAWN_ENEMY enemy1 = SPAWN_ENEMY._;
        public SPAWN_ENEMY enemy2 = SPAWN_ENEMY._;
        public SPAWN_ENEMY enemy3 = SPAWN_ENEMY._;
        public SPAWN_ENEMY enemy4 = SPAWN_ENEMY._;
        public SPAWN_ENEMY enemy5 = SPAWN_ENEMY._;
        public SPAWN_ENEMY enemy6 = SPAWN_ENEMY._;
        public SPAWN_ENEMY enemy7 = SPAWN_ENEMY._;
        public SPAWN_ENEMY enemy8 = SPAWN_ENEMY._;
        public SPAWN_ENEMY enemy9 = SPAWN_ENEMY._;
        public SPAWN_ENEMY enemy10 = SPAWN_ENEMY._;

		public SPAWN_ENEMY enemy11 = SPAWN_ENEMY._;        
        public SPAWN_ENEMY enemy12 = SPAWN_ENEMY._;
        public SPAWN_ENEMY enemy13 = SPAWN_ENEMY._;
        public SPAWN_ENEMY enemy14 = SPAWN_ENEMY._;
        public SPAWN_ENEMY enemy15 = SPAWN_ENEMY._;

		internal SPAWN_ENEMY[] m_Enemies=null;

		
		public void Ini()
		{
			int nNum = MAX_ENEMY;
		
			// The count is the position of the last filled slot, not the number of filled slots.
			// With only enemy2 and enemy5 set, m_EnemyCount is 5, and empty slots 1, 3 and 4 are
			// kept.
			if(enemy15>=0){m_EnemyCount=MAX_ENEMY;}
			else if(enemy14>=0){m_EnemyCount=MAX_ENEMY-1;}
			else if(enemy13>=0){m_EnemyCount=MAX_ENEMY-2;}
			else if(enemy12>=0){m_EnemyCount=MAX_ENEMY-3;}
			else if(enemy11>=0){m_EnemyCount=MAX_ENEMY-4;}
			else if(enemy10>=0){m_EnemyCount=MAX_ENEMY-5;}			
			else if(enemy9>=0){m_EnemyCount=MAX_ENEMY-6;}
			else if(enemy8>=0){m_EnemyCount=MAX_ENEMY-7;}
			else if(enemy7>=0){m_EnemyCount=MAX_ENEMY-8;}			
			else if(enemy6>=0){m_EnemyCount=MAX_ENEMY-9;}
			else if(enemy5>=0){m_EnemyCount=MAX_ENEMY-10;}
			else if(enemy4>=0){m_EnemyCount=MAX_ENEMY-11;}
			else if(enemy3>=0){m_EnemyCount=MAX_ENEMY-12;}
			else if(enemy2>=0){m_EnemyCount=MAX_ENEMY-13;}
			else if(enemy1>=0){m_EnemyCount=MAX_ENEMY-14;}

			// A wave with every slot empty keeps m_Enemies null and a count of 0, which Update
			// treats as nothing to spawn.
			if(m_EnemyCount<=0) return;
			
			m_Enemies = new SPAWN_ENEMY[m_EnemyCount];
			int count = 0;
			
			// Copies slots in order until m_EnemyCount of them are in the array, so nothing past
			// the last filled slot is copied.
			m_Enemies[count] = enemy1; count++;
			if(count>=m_EnemyCount) return;
			m_Enemies[count] = enemy2; count++;
			if(count>=m_EnemyCount) return;
			m_Enemies[count] = enemy3; count++;
			if(count>=m_EnemyCount) return;
			m_Enemies[count] = enemy4; count++;
			if(count>=m_EnemyCount) return;
			m_Enemies[count] = enemy5; count++;
			if(count>=m_EnemyCount) return;
			m_Enemies[count] = enemy6; count++;
			if(count>=m_EnemyCount) return;
			m_Enemies[count] = enemy7; count++;
			if(count>=m_EnemyCount) return;
			m_Enemies[count] = enemy8; count++;
			if(count>=m_EnemyCount) return;
			m_Enemies[count] = enemy9; count++;
			if(count>=m_EnemyCount) return;
			m_Enemies[count] = enemy10; count++;
			if(count>=m_EnemyCount) return;
			m_Enemies[count] = enemy11; count++;
			if(count>=m_EnemyCount) return;
			m_Enemies[count] = enemy12; count++;
			if(count>=m_EnemyCount) return;
			m_Enemies[count] = enemy13; count++;
			if(count>=m_EnemyCount) return;
			m_Enemies[count] = enemy14; count++;
			if(count>=m_EnemyCount) return;
			m_Enemies[count] = enemy15; count++;
			if(count>=m_EnemyCount) return;
		}
		
		protected void IniEnemies()
		{
		}
	}
    
    
	

    public ActionBase.PlayerGroupID m_MyGroupID;

    public GameObject[] Enemies;
    public Vector3[] m_TargetPosition;

	[System.NonSerialized]
    public int m_WaveCount = 0; //wave number
	protected int m_CurrentWave=0;
    [SerializeField]
    public EnemyWave[] m_SpawnEnemies;
    
    protected Transform m_transform = null;
    protected bool m_startSpawn=false;
    protected float m_timer;

    
	// Use this for initialization
	void Start () {
		m_transform = transform;
		m_WaveCount = m_SpawnEnemies.Length;
		// Builds every wave's slot list here, and the first wave's start delay primes the timer.
		for(int i=0;i<m_SpawnEnemies.Length;i++) m_SpawnEnemies[i].Ini();
		if(m_SpawnEnemies.Length>0)m_timer = m_SpawnEnemies[0].m_StartTime;
	}
	
	// Update is called once per frame
	void Update () {
		// Spawning happens only in the MAIN game state, after ProduceEnemies has set m_startSpawn,
		// and not while time is stopped.
		if(!GameManager.Inst.m_State.IsState(GameManager.MAIN.Instance) || !m_startSpawn || PlayerController.Inst.m_IsTimeStop) return;
		
		if(m_TargetPosition.Length<=0)return;
		
		if(m_timer>0) m_timer-=Time.deltaTime;
		
        if(m_timer<=0)
        {
            int curnum = m_CurrentWave;
            if(curnum>=m_WaveCount || m_SpawnEnemies[curnum].m_EnemyCount<=0)return;
            
            // The counter picks the next slot of the current wave, and the cast turns the enum
            // back into an index into Enemies.
            int enemyIndex = (int)m_SpawnEnemies[curnum].m_Enemies[m_SpawnEnemies[curnum].m_Counter];

			if (m_SpawnEnemies[curnum].m_Enemies.Length > 0 && enemyIndex < Enemies.Length && enemyIndex >= 0)
            { 
                GameObject obj = (GameObject)Instantiate(Enemies[enemyIndex], m_transform.position, m_transform.rotation);
                ActionBase enemy = obj.GetComponent<ActionBase>();
                enemy.SetGroup(m_MyGroupID);
                enemy.m_BattleManager = BattleManager.Inst;

                enemy.m_Spawner = this;
                enemy.SetTargetPos(m_TargetPosition[0]);
				int itemLevel = m_SpawnEnemies[curnum].m_UpgradeLevel;
				enemy.UpgradLevel(itemLevel);
				
				m_SpawnEnemies[curnum].m_Counter++;
                
                GameManager.Inst.m_GameMeat += enemy.m_Cost;
            }
			else
			{
				// An empty slot, or a type past the end of Enemies, uses up one step of the timer
				// without spawning anything. It also gives back the count that BattleManager added
				// for it.
				m_SpawnEnemies[curnum].m_Counter++;
                BattleManager.Inst.RemoveEnemy();

            }
            

			// If slots remain, wait the wave's period. Otherwise spawning stops until
			// BattleManager calls ProduceEnemies again, and the timer holds the next wave's start
			// delay, or 0 after the last wave.
			if(m_SpawnEnemies[curnum].m_Counter < m_SpawnEnemies[curnum].m_Enemies.Length)
			{
				m_timer = m_SpawnEnemies[curnum].m_TimePeriod;
			}
			else { 
				
                m_startSpawn=false;

				int nextIndex = curnum+1;
				if(nextIndex<m_SpawnEnemies.Length)
				{
					m_timer = m_SpawnEnemies[nextIndex].m_StartTime;
				}
				else {
					m_timer = 0.0f;
				}
				
			}
		}

	}
	
		
	/// <summary>
	/// Ignores wave numbers this spawner has no entry for, so spawners with fewer waves simply stay
	/// idle later on. The timer is not reset here, so the first spawn waits whatever delay Update
	/// or Start last loaded.
	/// </summary>
	public void ProduceEnemies(int wave)
	{
        if (wave >= m_WaveCount)
        {
            return;
        }
        
        m_CurrentWave = wave;
        m_SpawnEnemies[wave].m_Counter = 0;        
        m_startSpawn = true;
	}
    
    void OnDrawGizmos() 
    {
        //draw icon for group identification
        Gizmos.DrawIcon(this.transform.position, "Enemy.tif");     
    }

}
