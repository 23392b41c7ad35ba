/*
 * Runs the wave schedule for a battle. Each wave waits for its entry in m_WaveTimer, but that
 * countdown only runs while no spawned enemy is left. NewWave then tells every spawner to produce
 * the wave and adds the wave's slot count to m_SpawnedCount, and enemies report back through
 * RemoveEnemy. When the count is zero after the last wave, the game moves to its finish state;
 * everything pauses outside the MAIN state or while time is stopped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[AddComponentMenu("Game/Spawn/BattleManager")]
public class BattleManager : MonoBehaviour {
    public static BattleManager Inst;
    [System.Serializable]
    public class AttackWeight {
        public float LightArmored=1f;
        public float HarveyArmored=1f;
        public float Airforces=1f;
        public float Building=1f;
        public float Water=1f;        
    }

    /// <summary>
    /// Counts enemies of the current wave that are expected but not yet removed. Both the countdown
    /// and the finish check wait for this to reach zero.
    /// </summary>
    internal int m_SpawnedCount = 0;
    public AttackWeight m_MeleeWeigth;
    public AttackWeight m_LongRangeWeigth;
    public AttackWeight m_MagicWeigth;
    public AttackWeight m_WaterWeigth;
    public AttackWeight m_DestroyWeigth;

	public GameObject m_FinalWave;
    public EnemySpawner[] m_Spawners;
    public float[] m_WaveTimer;
    
	internal int m_TotalWaveCout=0;
	internal int m_CurrentWave=0;
	
	protected float m_Timer=0;
    
	// Use this for initialization
	void Start () {
        Inst = this;
        if (m_WaveTimer.Length > 0) m_Timer = m_WaveTimer[m_CurrentWave];
        else m_Timer = 0f;
        m_TotalWaveCout = m_WaveTimer.Length;

        // When continuing, the wave counter is briefly one past the saved wave so UpdateWave shows
        // it. It is then put back, and the zero timer makes the first NewWave replay the saved
        // wave at once.
        if (PlayerController.ISCONTINUE)
        {
            m_CurrentWave = GameData.WaveNumber;
            m_CurrentWave++;
            m_Timer = 0;            
        }

        PlayerController.Inst.UpdateWave();

        if (PlayerController.ISCONTINUE)
        {            
            m_CurrentWave--;
        }
    }

	// Update is called once per frame
	void Update () {
		if(!GameManager.Inst.m_State.IsState(GameManager.MAIN.Instance) || PlayerController.Inst.m_IsTimeStop) return;

        if (m_SpawnedCount == 0 && m_CurrentWave >= m_TotalWaveCout)
        {
            GameManager.SetState(GameManager.FINISH.Instance);
            return;
        }

        if (m_Timer > 0 && m_SpawnedCount == 0) m_Timer -= Time.deltaTime;

		if(m_Timer<=0){ NewWave();}        
	}

    IEnumerator WaitingForNextWave()
    {
        yield return new WaitForSeconds(1.0f);
        if(Time.time-m_WaveTimer[m_CurrentWave]>m_Timer && m_SpawnedCount==0) NewWave();

        if (m_CurrentWave < m_TotalWaveCout)
            StartCoroutine(WaitingForNextWave());
        else
        {
            GameManager.SetState(GameManager.FINISH.Instance);
        }
    }
	void NewWave()
	{
        if (m_CurrentWave >= m_WaveTimer.Length) return;        

        GameData.TraceBattleData();

		if(m_CurrentWave==m_WaveTimer.Length-1)
		{
			Instantiate(m_FinalWave);
		}
		
        for(int i=0;i<m_Spawners.Length;i++)
		{
			if(m_Spawners[i]!=null) {
                m_Spawners[i].ProduceEnemies(m_CurrentWave);
                // Counts every slot the spawner will walk for this wave, including empty ones. The
                // spawner calls RemoveEnemy for each slot it skips, so the total still drops to
                // zero.
                if (m_Spawners[i].m_SpawnEnemies.Length > 0 && m_CurrentWave < m_Spawners[i].m_SpawnEnemies.Length)
                    if (m_Spawners[i].m_SpawnEnemies[m_CurrentWave].m_Enemies != null)
                        m_SpawnedCount += m_Spawners[i].m_SpawnEnemies[m_CurrentWave].m_Enemies.Length;
            }
		}

        m_CurrentWave++;
        PlayerController.Inst.UpdateWave();

		if(m_CurrentWave<m_WaveTimer.Length)
			m_Timer = m_WaveTimer[m_CurrentWave];
	}
	
	public void RemoveEnemy() { 
		m_SpawnedCount--; 
	}
}
