/*
 * Drives a level's flow as a state machine owned by one GameManager, which is reachable through
 * the static Inst. Start creates the machine and enters READY, which spawns the ready prefab and
 * switches to MAIN after 1.5 seconds. MAIN adds up play time and loops or stops the music each
 * frame. PAUSE, GAMEOVER and FINISH are entered from outside through the static SetState; GAMEOVER
 * and FINISH reset Time.timeScale to 1 and wait three seconds before showing their windows.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static int LevelNum = 1;

    /// <summary>
    /// Set in Start; the static SetState and IsState go through it, so they need Start to have run
    /// first.
    /// </summary>
    public static GameManager Inst;

    public GUISkin m_skin;

    public GameObject m_ReadyGoPrefab;
    public GameObject m_GamePauseWnd;
    public GameObject m_GameOverText;
    public GameObject m_GameOverWindow;
    public GameObject m_LevelFinishText;
    public GameObject m_LevelFinishWindow;
    public GameObject m_BonusWindow;

    public StateMachine<GameManager> m_State;
    /// <summary>
    /// Play time in seconds, added to only while in MAIN.
    /// </summary>
    internal float m_GameTime = 0;
    internal int m_GameMeat = 0;

    public AudioClip[] m_MainMusic;
    public bool m_KeyLevel = false;

    public AudioClip m_ActivMusic;
    public AudioClip m_TimestopMusic;

    internal bool m_ShowUI = false;

    /// <summary>
    /// Clears GameData.IsContinue as the scene loads, before Start builds the state machine.
    /// </summary>
    private void Awake()
    {
        GameData.IsContinue = 0;
    }
	
    // Use this for initialization
	void Start ()
    {
        Inst = this;
        m_State = new StateMachine<GameManager>(this);
        m_State.SetState( READY.Instance );
	}

    /// <summary>
    /// Saves progress on quit; SaveGameData does nothing unless ReadGameData ran earlier.
    /// </summary>
    private void OnApplicationQuit()
    {
        GameData.SaveGameData();
    }

    // Update is called once per frame
	void Update ()
    {
        m_State.UpdateState();
	}

    public static void SetState(State<GameManager> stateinstance)
    {
        Inst.m_State.SetState(stateinstance);
    }

    public static bool IsState(State<GameManager> stateinstance)
    {
        return Inst.m_State.IsState(stateinstance);
    }

    public class READY : State<GameManager>
    {
        /// <summary>
        /// The state objects are shared singletons, so their timer fields are shared as well; each
        /// Enter resets its timer.
        /// </summary>
        public static READY Instance = new READY();
        float timer;
        public override bool Enter( GameManager t )
        {
            Instantiate(t.m_ReadyGoPrefab);
            this.timer = 1.5f;
            return false;
        }
        public override bool Execute( GameManager t )
        {
            if (this.timer > 0)
            {
                this.timer -= Time.deltaTime;
            }

            if (this.timer <= 0)
            {
                t.m_State.SetState(MAIN.Instance);
            }

            return true;
        }
    }
    public class MAIN : State<GameManager>
    {
        public static MAIN Instance = new MAIN();
        public override bool Enter( GameManager t )
        {
            t.m_ShowUI = true;
            return false;
        }
        public override bool Execute( GameManager t )
        {
            t.m_GameTime += Time.deltaTime;

            if (GameData.EnableMusic)
            {
                 // Runs every frame with the first clip of m_MainMusic; when EnableMusic turns
                 // off, a playing clip is stopped on the next frame.
                 Core.LoopMusic(t.audio, t.m_MainMusic[0]);
            }
            else
            {
                if (t.audio.isPlaying)
                    t.audio.Stop();
            }
            return true;
        }
    }
    public class PAUSE : State<GameManager>
    {
        public static PAUSE Instance = new PAUSE();
        public override bool Enter( GameManager t )
        {
            Instantiate(t.m_GamePauseWnd);
            return false;
        }
        public override bool Execute( GameManager t )
        {
            return true;
        }
    }
    public class GAMEOVER : State<GameManager>
    {
        public static GAMEOVER Instance = new GAMEOVER();
        float timer;
        public override bool Enter( GameManager t )
        {
            // Resetting timeScale to 1 lets the three-second countdown run even if the level ended
            // while paused or slowed.
            Time.timeScale = 1;
            Instantiate(t.m_GameOverText);
            this.timer = 3;
            t.m_ShowUI = false;
            return false;
        }
        public override bool Execute( GameManager t )
        {
            if (this.timer > 0)
            {
                this.timer -= Time.deltaTime;
            }

            if (this.timer <= 0)
            {
                Instantiate(t.m_GameOverWindow);
                return false;
            }

            return true;
        }
        public override bool Exit( GameManager t )
        {
            return true;
        }
    }
    public class FINISH : State<GameManager>
    {
        public static FINISH Instance = new FINISH();
        float timer;
        public override bool Enter( GameManager t )
        {
            Time.timeScale = 1;
            Instantiate(t.m_LevelFinishText);
            this.timer = 3;
            return false;
        }
        public override bool Execute( GameManager t )
        {
            if (this.timer > 0)
            {
                this.timer -= Time.deltaTime;
            }

            if (this.timer <= 0)
            {
                // After the countdown the state keeps waiting until the player's m_Meat is zero or
                // less. It then shows the bonus window if the level's first bonus key is still
                // locked, and the finish window otherwise.
                if (PlayerController.Inst.m_Meat <= 0)
                {
                    if (PlayerController.Inst.m_Bonus.Length > 0 && !GameData.IsUnlockKey(PlayerController.Inst.m_Bonus[0]))
                    {
                        GameObject win = (GameObject)Instantiate(t.m_BonusWindow);
                        BonusWindow bonus = win.GetComponent<BonusWindow>();
                        bonus.Ini(PlayerController.Inst.m_Bonus);
                        t.m_ShowUI = false;
                    }
                    else
                    {
                        t.m_ShowUI = false;
                        Instantiate(t.m_LevelFinishWindow);
                    }
                    return false;
                }

                return true;
            }

            return true;
        }
        public override bool Exit( GameManager t )
        {
            return true;
        }
    }

    /// <summary>
    /// None of the three sound helpers plays anything while EnableSound is off.
    /// </summary>
    public void PlayActivShot()
    {
        if (!GameData.EnableSound)
        {
            return;
        }
        audio.PlayOneShot(m_ActivMusic);
    }

    public void PlayTimestopShot()
    {
        if (!GameData.EnableSound)
        {
            return;
        }
        audio.PlayOneShot(m_TimestopMusic);
    }

    public void PlayAShot(AudioClip shot)
    {
        if (!GameData.EnableSound)
        {
            return;
        }
        audio.PlayOneShot(shot);
    }
}
