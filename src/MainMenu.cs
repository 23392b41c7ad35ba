/*
 * Runs the title screen: a title image slides down from above, a login-style button slides up from
 * the bottom, and GUITexture buttons start the world map, open help, about or setup windows, or
 * continue a saved level. Start builds the GUI and puts a StateMachine in MainMenuMain, whose
 * Execute drives UpdateMenuGUI each frame. Opening a window parks the machine in MainMenuHelp
 * until the window sets MainMenuMain again. Choosing a scene stores m_NextLevelName and enters
 * MainMenuLoading, which hands that name to a fade object.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public static MainMenu Inst = null;

    public GUISkin m_skin;

    public GameObject m_FullVersionPrefab;

    public Texture m_TitlePrefab;
    protected Transform m_TitleImage;
    public float m_TitleStartY = 1.2f;
    public float m_TitleTargetY = 0.8f;
    public float m_TitleSpeed = 1.0f;

    public GameObject[] m_ButtonPrefabs;
    protected GUIButton[] m_Buttons;
    public Texture m_Backgound;
    public GameObject m_FadeImage;
    public StateMachine<MainMenu> m_state;
    protected string m_NextLevelName = string.Empty;

    protected float m_StartTimer = 0.2f;
    protected float m_Timer;

    public GameObject m_HelpWindow;
   
    public GameObject m_AboutWindow;

    public GameObject m_SetupWindow;

    /// <summary>
    /// 0 shows buttons 0 to 3 and routes their hits; any other value routes hits 4 to 7, and 1 also
    /// hides the login button in OnGUI.
    /// </summary>
    protected int m_MenuState = 0;

    /// <summary>
    /// Top-down GUI pixels; OnGUI writes the target every frame and UpdateMenuGUI moves the current
    /// value toward it.
    /// </summary>
    protected float m_LoginButtonTargetY;
    protected float m_LoginButtonY;

    public AudioClip m_Music;
    public AudioClip m_ButtonSound;

    private void Start()
    {
        Inst = this;
        m_state = new StateMachine<MainMenu>(this);
        m_state.SetState(MainMenuMain.Inst);

        CreateMenuGUI();

        // Screen.height is the bottom edge in GUI coordinates, so the login button starts just off
        // screen.
        m_LoginButtonY = Screen.height;
    }

    private void Update()
    {
        m_state.UpdateState();
        if (GameData.EnableMusic)
        {
            if (!m_state.IsState(MainMenuLoading.Inst))
            {
                Core.LoopMusic(audio, m_Music);
            }
        }
        else
        {
            if (audio.isPlaying)
                audio.Stop();
        }
    }

    protected void CreateMenuGUI()
    {
        // Scale from screen height against 768, capped at 1; below 0.5 it becomes 0.42. E.g. 600
        // px gives 0.78, and 300 px gives 0.39, which is raised to 0.42.
        float scale = Screen.height / 768.0f;
        if (scale > 1)
            scale = 1.0f;
        else if (scale < 0.5f)
            scale = 0.42f;

        m_TitleImage = Core.CreateGUITexture(m_TitlePrefab, Screen.width / 1024.0f, true).transform;
        Vector3 pos = new Vector3(0.5f, m_TitleStartY, 1.0f);
        m_TitleImage.position = pos;

        pos = new Vector3(0.5f, 0.62f, 1.0f);

        // Row step in viewport units, taken from the first prefab's skin for every button: a 64 px
        // skin at scale 1 on a 768 px screen gives 0.083.
        float h = m_ButtonPrefabs[0].GetComponent<GUIButton>().m_ButtonSkin[0].height * scale / Screen.height;

        m_Buttons = new GUIButton[m_ButtonPrefabs.Length];
        for (int i = 0; i < m_ButtonPrefabs.Length; ++i)
        {
            m_Buttons[i] = GUIButton.CreateButton(m_ButtonPrefabs[i], pos);
            m_Buttons[i].Ini();
            m_Buttons[i].SetScale(scale);
            // Buttons 0 to 3 step down from 0.62; after button 3 the height resets, so 4, 5 and 6
            // sit at 0.62, 0.62-h and 0.62-2h, and because 6 does not step, 7 shares its height.
            if (i != 6)
            {
                pos.y -= h * 1;
            }
            if (i == 3)
            {
                pos.y = 0.62f;
            }

            if (i > 3)
            {
                m_Buttons[i].Show(false);
            }

            
        }

        GameObject go = Core.CreateGUITexture(m_Backgound, Screen.width / 1024.0f, false);
        go.transform.position = new Vector3(0, 0, 0);
    }

    protected void UpdateMenuGUI()
    {
        if (m_TitleStartY > m_TitleTargetY)
        {
            // E.g. speed 1 lowers the title from 1.2 to 0.8 in 0.4 seconds; the clamp stops it
            // overshooting.
            m_TitleStartY -= m_TitleSpeed * Time.deltaTime;
            if (m_TitleStartY < m_TitleTargetY)
            {
                m_TitleStartY = m_TitleTargetY;
            }
            Vector3 pos = m_TitleImage.position;
            pos.y = m_TitleStartY;
            m_TitleImage.position = pos;
        }

        if (m_MenuState == 0)
        {
            if (m_LoginButtonY > m_LoginButtonTargetY)
            {
                // m_LoginButtonTargetY is 0 until the first OnGUI call sets it.
                m_LoginButtonY -= m_TitleSpeed * 500 * Time.deltaTime;
                if (m_LoginButtonY < m_LoginButtonTargetY)
                {
                    m_LoginButtonY = m_LoginButtonTargetY;
                }
            }
        }

        for (int i = 0; i < m_Buttons.Length; ++i)
        {
            m_Buttons[i].UpdateTurnOutAnimation();
        }

        // Every button is polled; when several report a hit, the last one in array order wins.
        int b = -1;
        for (int i = 0; i < m_Buttons.Length; ++i)
        {
            int hit = m_Buttons[i].UpdateState();
            if (hit >= 0)
                b = hit;
        }

        if (b < 0)
            return;

        if (GameData.EnableSound)
        {
            audio.PlayOneShot(m_ButtonSound);
        }
        
        if (m_MenuState == 0)
        {
            if (b == 0)
            {
                m_NextLevelName = "WorldMap";
                m_state.SetState(MainMenuLoading.Inst);
            }
            else if (b == 1)
            {
                // Windows spawn as separate objects; in MainMenuHelp UpdateMenuGUI no longer runs,
                // so menu buttons ignore input until the window sets MainMenuMain again, as Setup
                // does.
                Instantiate(m_HelpWindow);
                m_state.SetState(MainMenuHelp.Inst);
            }
            else if (b == 2)
            {
                Instantiate(m_AboutWindow);
                m_state.SetState(MainMenuHelp.Inst);
            }
            else if (b == 3)
            {
                Instantiate(m_SetupWindow);
                m_state.SetState(MainMenuHelp.Inst);
            }

        }
        else
        {
            if (b == 4 )
            {
                m_NextLevelName = "WorldMap";
                m_state.SetState(MainMenuLoading.Inst);
            }
            else if (b == 5)
            {
                // LevelNumber 3 gives scene SP_3; the same number and a continue flag are set
                // before loading.
                m_NextLevelName = "SP_" + GameData.LevelNumber;
                GameManager.LevelNum = GameData.LevelNumber;
                PlayerController.ISCONTINUE = true;
                m_state.SetState(MainMenuLoading.Inst);
            }
            else if (b == 6)
            {
                m_state.SetState(MainMenuHelp.Inst);
            }
            else if (b == 7)
            {
                // Returns to the first set: turn animations reset, buttons 0 to 3 shown, the rest
                // hidden.
                m_MenuState = 0;
                for (int i = 0; i < m_Buttons.Length; ++i)
                {
                    m_Buttons[i].ResetTurnAnimation();
                    if (i < 4)
                    {
                        m_Buttons[i].Show(true);
                    }
                    else
                    {
                        m_Buttons[i].Show(false);
                    }
                }   
            }
        }
        
    }

    private void OnGUI()
    {
        GUI.skin = m_skin;

        if (m_MenuState == 1)
            return; 

        // Width against 1024 with no upper cap, unlike CreateMenuGUI. E.g. 800 px wide gives 0.78,
        // so a 256 by 64 background becomes 200 by 50, centred at x 300, with its target y at
        // Screen.height - 51.
        float scale = Screen.width / 1024.0f;
        if (scale < 0.5f)
            scale = 0.42f;

        float butW = GUI.skin.GetStyle("Login").normal.background.width * scale;
        float butH = GUI.skin.GetStyle("Login").normal.background.height * scale;
        float startPosX = Screen.width * 0.5f - butW * 0.5f;
        float startPosY = Screen.height - butH - 1.0f;
        float y = butH * 1.1f;
        m_LoginButtonTargetY = startPosY;

        // Outside MainMenuMain nothing is drawn and GUI.enabled is left false on return.
        if (!m_state.IsState(MainMenuMain.Inst))
        {
            GUI.enabled = false;
            return;
        }

        GUI.enabled = true;

        if (GUI.Button(new Rect(startPosX, m_LoginButtonY, butW, butH), GameData.UserName, "Login"))
        {
            Instantiate(m_FullVersionPrefab);
            m_state.SetState(MainMenuHelp.Inst);
            if (GameData.EnableSound)
            {
                audio.PlayOneShot(m_ButtonSound);
            }
        }
    }

    

    public class MainMenuReady : State<MainMenu>
    {
        public static MainMenuReady Inst = new MainMenuReady();
        public override bool Enter(MainMenu t)
        {

            return false;
        }

        

    };

    public class MainMenuMain : State<MainMenu>
    {
        public static MainMenuMain Inst = new MainMenuMain();

        /// <summary>
        /// Counts m_StartTimer down by the frame time on each call, returning true while time
        /// remains and false once it reaches zero, where it is clamped.
        /// </summary>
        public override bool Enter(MainMenu t)
        {
            t.m_StartTimer -= Time.deltaTime;
            if (t.m_StartTimer <= 0)
            {
                t.m_StartTimer = 0;
                return false;
            }

            return true;
        }

        public override bool Execute(MainMenu t)
        {
            t.UpdateMenuGUI();
            return true;
        }

        public override bool Exit(MainMenu t)
        {

            return true;
        }

    };

    public class MainMenuHelp : State<MainMenu>
    {
        public static MainMenuHelp Inst = new MainMenuHelp();
    }

    public class MainMenuLoading : State<MainMenu>
    {
        public static MainMenuLoading Inst = new MainMenuLoading();

        /// <summary>
        /// m_NextLevelName must be set before entering, since the fade object copies it here.
        /// </summary>
        public override bool Enter(MainMenu t)
        {
            GameObject obj = (GameObject)Instantiate(t.m_FadeImage);
            t.m_Timer = 0.4f;
            FadeImage fi = obj.GetComponent<FadeImage>();
            fi.m_NextLevelName = t.m_NextLevelName;

            return false;
        }

        public override bool Execute(MainMenu t)
        {


            return true;
        }

        public override bool Exit(MainMenu t)
        {

            return true;
        }

    }
}
