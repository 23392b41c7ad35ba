/*
 * Settings window built on SimpleWindow that shows a title, sound and music toggles written
 * straight into GameData, and a close button. Its own StateMachine sits in MAIN, whose Execute
 * calls OnUpdate each frame, while OnGUI applies the skin and draws through OnMyGUI. Closing
 * destroys the window and puts MainMenu back into MainMenuMain.
 */
using UnityEngine;

public class Setup : SimpleWindow
{
    public Texture m_Title;
    public StateMachine<Setup> m_state;

    private float m_butWidth;
    private float m_butHeight;

    private void Start()
    {
        m_state = new StateMachine<Setup>(this);
        m_state.SetState(MAIN.Instance);
    }

    protected override void SetupGUI()
    {
        base.SetupGUI();

        m_butWidth = GUI.skin.GetStyle("CloseBut").normal.background.width;
        m_butHeight = GUI.skin.GetStyle("CloseBut").normal.background.height;
        // With a UI scale under 0.6 the close button is drawn at 60% of its texture size.
        if (m_UIScale < 0.6f)
        {
            m_butWidth = m_butWidth * 0.6f;
            m_butHeight = m_butHeight * 0.6f;
        }
    }

    private void Update()
    {
        m_state.UpdateState();
    }

    private void OnGUI()
    {
        GUI.skin = m_Skin;

        OnMyGUI();
    }

    protected override void OnMyWindow(int id)
    {
        base.OnMyWindow(id);

        GUI.DrawTexture(new Rect(m_wndWidth * 0.5f - m_Title.width * m_UIScale * 0.5f, m_wndHeight * 0.03f, m_Title.width * m_UIScale, m_Title.height * m_UIScale), m_Title, ScaleMode.ScaleToFit);

        float scale = m_UIScale;
        if (scale < 0.5f)
            scale = 0.5f;

        float ly = m_wndHeight * 0.3f;

        float y = m_wndHeight * 0.1f;

        float texW = GUI.skin.toggle.normal.background.width;
        float texH = GUI.skin.toggle.normal.background.height;

        string sound = string.Empty;
        string music = string.Empty;
        // Labels come from GameData.Language; any value other than 0 or 1 leaves both empty.
        if (GameData.Language == 0)
        {
            sound = "音效";
            music = "音乐";
        }
        else if (GameData.Language == 1)
        {
            sound = "Sound";
            music = "Music";
        }

         GameData.EnableSound = GUI.Toggle(new Rect(m_wndWidth * 0.5f, ly, texW, texH), GameData.EnableSound, sound);
         // The sound toggle sits at 30% of the window height and the music toggle 20% lower, at
         // 50%.
         ly += y * 2.0f;
         GameData.EnableMusic = GUI.Toggle(new Rect(m_wndWidth * 0.5f, ly, texW, texH), GameData.EnableMusic, music);

        float butW = m_butWidth;
        float butH = m_butHeight;

        float startPosY = m_wndHeight - m_wndHeight * 0.1f - butH * 1.2f;
        if (GUI.Button(new Rect(m_wndWidth * 0.9f - butW * 1.1f, startPosY, butW, butH), string.Empty, "CloseBut"))
        {
            // Destroy takes effect at the end of the frame, so the next line still runs and
            // resumes the menu's main state.
            Destroy(gameObject);
            MainMenu.Inst.m_state.SetState(MainMenu.MainMenuMain.Inst);
        }
    }

    public class MAIN : State<Setup>
    {
        public static MAIN Instance = new MAIN();

        public override bool Enter(Setup t)
        {

            return false;
        }

        
        public override bool Execute(Setup t)
        {
            t.OnUpdate();
            return true;
        }

        

        public override bool Exit(Setup t)
        {
            return false;
        }

        
    }
}
