/*
 * Shows the pause screen with sound and music toggles and buttons for the main menu, the world
 * map, replay and resume. Start saves the current time scale and sets it to 1. The resume button
 * puts the saved scale back, returns GameManager to its MAIN state and destroys the window. The
 * other buttons store a scene name and switch to LOADING, which spawns the fade object with that
 * name; the time scale is not restored on that path.
 */
using UnityEngine;

[AddComponentMenu("Game/GUI/Window/GamePauseWindow")]
public class GamePauseWindow : SimpleWindow
{
    public Texture m_UIPause;
    public GameObject m_FadeInObj;

    private float m_butWidth;
    private float m_butHeight;

    string m_NextLevel = string.Empty;
    public StateMachine<GamePauseWindow> m_state;
    string txt = string.Empty;
    string m_damageText = string.Empty;
    float m_damageState = 0;
    /// <summary>
    /// Time scale in effect when the window opened; only the resume button restores it.
    /// </summary>
    float m_TimeScale = 1;
    // Use this for initialization
    void Start()
    {
        m_state = new StateMachine<GamePauseWindow>(this);
        m_state.SetState(MAIN.Instance);
        // Read before being overwritten so that resume can restore it.
        m_TimeScale = Time.timeScale;
        Time.timeScale = 1.0f;
        if( !PlayerController.Inst.m_ArcadePlayMode && GameData.IsContinue > 0)
        {
        }
        
    }

    protected override void SetupGUI()
    {
        base.SetupGUI();

        // Same sizing as the game-over window: the CloseBut background size, at 60% below a UI
        // scale of 0.6.
        m_butWidth = GUI.skin.GetStyle("CloseBut").normal.background.width;
        m_butHeight = GUI.skin.GetStyle("CloseBut").normal.background.height;
        if (m_UIScale < 0.6f)
        {
            m_butWidth *= 0.6f;
            m_butHeight *= 0.6f;
        }
    }

    void Update()
    {
        m_state.UpdateState();
    }

    void OnGUI()
    {
        GUI.skin = m_Skin;
        OnMyGUI();
    }

    protected override void OnMyWindow(int id)
    {
        base.OnMyWindow(id);

        GUI.DrawTexture(new Rect(m_wndWidth * 0.5f - m_UIPause.width * m_UIScale * 0.5f, m_wndHeight * 0.03f, m_UIPause.width * m_UIScale, m_UIPause.height * m_UIScale), m_UIPause, ScaleMode.ScaleToFit);

        float yPos = m_wndHeight * 0.3f;
        float ypos1 = m_wndHeight * 0.1f;

        float butWidth = m_butWidth;
        float butHeight = m_butHeight;

        // yy takes the toggle background's width and xx its height, matching the Rect width and
        // height arguments below.
        float yy = ((Texture)GUI.skin.toggle.normal.background).width;
        float xx = ((Texture)GUI.skin.toggle.normal.background).height;


        if (GameData.Language == 0)
        {
            // Each toggle writes straight into GameData on every GUI pass, so a click takes effect
            // at once.
            GameData.EnableSound = GUI.Toggle(new Rect(m_wndWidth * 0.5f, yPos, yy, xx), GameData.EnableSound, "音效");
            // Music sits two row steps, 20% of window height, below sound.
            yPos += ypos1*2;
            GameData.EnableMusic = GUI.Toggle(new Rect(m_wndWidth * 0.5f, yPos, yy, xx), GameData.EnableMusic, "音乐");
        }
        else if (GameData.Language == 1)
        {
            GameData.EnableSound = GUI.Toggle(new Rect(m_wndWidth * 0.5f, yPos, yy, xx), GameData.EnableSound, "Sound");
            yPos += ypos1*2;
            GameData.EnableMusic = GUI.Toggle(new Rect(m_wndWidth * 0.5f, yPos, yy, xx), GameData.EnableMusic, "Music");
        }

        float lineSpace = m_wndHeight - m_wndHeight * 0.1f - butHeight * 1.2f;
        
        // Four buttons run left to right on one row: menu, world map, replay and resume.
        if (GUI.Button(new Rect(m_wndWidth * 0.1f + butWidth * 0.1f, lineSpace, butWidth, butHeight), string.Empty, "return"))
        {
            m_NextLevel = "MainMenu";
            m_state.SetState(LOADING.Instance);
        }

        // Arcade mode greys out only the world-map button.
        if (PlayerController.Inst.m_ArcadePlayMode)
            GUI.enabled = false;
        if (GUI.Button(new Rect(m_wndWidth * 0.25f + butWidth, lineSpace, butWidth, butHeight), string.Empty, "ButHelp"))
        {
            m_NextLevel = "WorldMap";
            m_state.SetState(LOADING.Instance);
        }
        GUI.enabled = true;
        if (GUI.Button(new Rect(m_wndWidth * 0.9f * 0.75f - butWidth, lineSpace, butWidth, butHeight), string.Empty, "replay"))
        {
            m_NextLevel = Application.loadedLevelName;
            m_state.SetState(LOADING.Instance);
        }
        // Resume hands control back to GameManager's MAIN state and restores the saved time scale
        // before removing this window's object.
        if (GUI.Button(new Rect(m_wndWidth * 0.9f - butWidth * 1.1f, lineSpace, butWidth, butHeight), string.Empty, "CloseBut"))
        {
            GameManager.Inst.m_State.SetState(GameManager.MAIN.Instance);
            Time.timeScale = m_TimeScale;
            Destroy(this.gameObject);
        }
    }


    // state class
    public class MAIN : State<GamePauseWindow>
    {
        public static MAIN Instance = new MAIN();

        public override bool Enter(GamePauseWindow t)
        {
            return false;
        }

        public override bool Execute(GamePauseWindow t)
        {
            t.OnUpdate();
            return true;
        }

        public override bool Exit(GamePauseWindow t)
        {
            return false;
        }
    }

    public class LOADING : State<GamePauseWindow>
    {
        /// <summary>
        /// Shared singleton; it takes the scene name from whichever window enters it.
        /// </summary>
        public static LOADING Instance = new LOADING();
        float oldtime;
        public override bool Enter(GamePauseWindow t)
        {
            oldtime = Time.time;
            t.SetToBackground();
            GameObject fadeinObj = (GameObject)Instantiate(t.m_FadeInObj);
            FadeImage f = fadeinObj.GetComponent<FadeImage>();
            // FadeImage receives the scene name chosen by the button that triggered LOADING.
            f.m_NextLevelName = t.m_NextLevel;

            return false;
        }

        public override bool Execute(GamePauseWindow t)
        {
            return true;
        }

        public override bool Exit(GamePauseWindow t)
        {
            return false;
        }
    }
}
