/*
 * Shows a centered title image and a loading percentage, then loads the main menu scene. Start
 * caps the frame rate, turns off multi-touch, creates the fade-out object, sets language 1 and
 * reads saved game data. A two-state machine first holds the logo for two seconds. It then polls
 * stream progress and loads the next level once half a second has passed and the level can be
 * loaded.
 */
using UnityEngine;

[AddComponentMenu("Game/Singleton/StartLogo")]
public class StartLogo : MonoBehaviour {
    string m_nextlevelname = "MainMenu";
    public GUIStyle m_style;
    public Texture m_TitleImage;
    public GameObject m_FadeOut;
    StateMachine<StartLogo> m_machine;

    protected float m_uiscale = 1f;
    protected float m_LoadPercent;

    // Use this for initialization
    void Start () {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;

        Instantiate(m_FadeOut);

        m_machine = new StateMachine<StartLogo>(this);
        m_machine.SetState(StartLogo_Ready.Instance);


        // The scale comes from a 1024-pixel-wide reference and is capped at 1 so the image never
        // grows. A width of 800 gives 0.78125, and 2048 gives 1.
        m_uiscale = Screen.width / 1024f;
        if (m_uiscale > 1f) m_uiscale = 1f;

		GameData.Language = 1;
        GameData.ReadGameData();
    }

    // Update is called once per frame
    void Update()
    {
        m_machine.UpdateState();
    }

    void OnGUI()
    {
        GUI.DrawTexture(new Rect(Screen.width * 0.5f - m_TitleImage.width * m_uiscale * 0.5f, Screen.height * 0.5f - m_TitleImage.height * m_uiscale * 0.5f, m_TitleImage.width * m_uiscale, m_TitleImage.height * m_uiscale), m_TitleImage, ScaleMode.ScaleToFit);
        GUI.Label(new Rect(Screen.width*0.43f, Screen.height * 0.8f, 200f, 100f), "Loading "+((int)m_LoadPercent).ToString() + "%", m_style);
    }


    public class StartLogo_Ready : State<StartLogo>
    {
        /// <summary>
        /// State instances are static and shared, so the time field holds one value for every
        /// StartLogo that uses this state.
        /// </summary>
        public static StartLogo_Ready Instance = new StartLogo_Ready();        
        const float showtime = 2f;
        float time = 0;

        public override bool Enter(StartLogo t)
        {
            time = Time.time;
            return false;
        }

        public override bool Execute(StartLogo t)
        {
            // Moves on to loading once more than two seconds have passed since Enter.
            if (Time.time - showtime > time) { t.m_machine.SetState(StartLogo_Loading.Instance); return false; }

            return true;
        }

        public override bool Exit(StartLogo t)
        {
            return false;
        }
    }

    public class StartLogo_Loading : State<StartLogo>
    {
        public static StartLogo_Loading Instance = new StartLogo_Loading();
        const float showtime = 0.5f;
        float time = 0;

        public override bool Enter(StartLogo t)
        {
            time = Time.time;
            return false;
        }

        public override bool Execute(StartLogo t)
        {            
            // This is the percentage that OnGUI shows, truncated to a whole number.
            t.m_LoadPercent = (int)(Application.GetStreamProgressForLevel(t.m_nextlevelname) * 100f);

            if (Time.time - showtime < time) return true;

            if (Application.CanStreamedLevelBeLoaded(t.m_nextlevelname)) 
                Application.LoadLevel(t.m_nextlevelname);
            return false;
        }

        public override bool Exit(StartLogo t)
        {
            return false;
        }
    }
}
