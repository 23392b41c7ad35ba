/*
 * Shows a scrollable list of 15 localized achievements, each with a completion percentage taken
 * from GameData.CupState against GameData.CupMaxCount. Start creates the state machine and the
 * description array, and OnGUIFunc draws nothing before that. Update adds touch drags to the
 * scroll offset, which the GUI scroll view also reads and writes, and it ticks the state machine.
 */
using UnityEngine;

public class AchiveData : HelpData
{
    protected StateMachine<AchiveData> m_loginstate;
    string[] desc;
	
	 /// <summary>
	 /// This is the only state. Its hooks do nothing, so it just marks the panel as showing the
	 /// list.
	 /// </summary>
	 public class MAIN : State<AchiveData>
    {
        public static MAIN Instance = new MAIN();
        public override bool Enter(AchiveData t)
        {
            return false;
        }

        public override bool Execute(AchiveData t)
        {
            return true;
        }

        public override bool Exit(AchiveData t)
        {
            return false;
        }
    }
	
	// Use this for initialization
    void Start () {
		
		 m_loginstate = new StateMachine<AchiveData>(this);
        m_loginstate.SetState(MAIN.Instance);
		
		// Fifteen slots, matching cupsize in OnGUIFunc and the indices read from GameData.CupState
		// and CupMaxCount. For a language other than 0 or 1, every slot stays null.
		desc = new string[15];
		
		if (GameData.Language == 0){
			desc[ 0] = "野人制霸-完成全部关卡";
			desc[ 1] = "初出茅庐-共计获得20颗星";
			desc[ 2] = "超级野人-共计获得96颗星";
			desc[ 3] = "武器升级-购买所有2级武器";
			desc[ 4] = "升级完毕-购买所有3级武器";
			desc[ 5] = "战争之王-用战士消灭2000个敌人";
			desc[ 6] = "百步穿杨-用弓箭手消灭1000个敌人";
			desc[ 7] = "驯兽大师-用宠物消灭500个敌人";
            desc[ 8] = "过度捕捞-用渔夫消灭1000个水中的敌人";
			desc[ 9] = "力量之神 -用大力士消灭500个敌人";
			desc[10] = "战场之神-消灭10000个敌人";
			desc[11] = "天空之王-消灭300只飞龙";
			desc[12] = "破坏之神-消灭50个破坏之王";
			desc[13] = "功夫之王-消灭40个鹿大师";
			desc[14] = "冰冻女王-消灭20个冰雪女王";
		} else if (GameData.Language == 1){
			desc[ 0] = "Super Defender: Completed all levels";
			desc[ 1] = "Junior Defender: Collected 20 stars";
			desc[ 2] = "Ultimate Defender: Collected 96 stars";
			desc[ 3] = "1st Upgrade: Purchased all 2nd level weapons";
			desc[ 4] = "2nd Upgrade: Purchased all 3rd level weapons";
			desc[ 5] = "Super Swordsman: Killed 2000 enemies";
			desc[ 6] = "Super Archer: Killed 1000 enemies";
			desc[ 7] = "Super Tamer: Used pets to kill 500 enemies";
			desc[ 8] = "Super Fisherman: Killed 1000 enemies in water";
			desc[ 9] = "Super Giant: Killed 500 enemies";
			desc[10] = "Ruler of the wild: Killed 10,000 enemies";
			desc[11] = "King of the sky: Killed 300 Flying Dragon Devils";
			desc[12] = "Ruler of the field: Killed 50 Armadillos Devils";
			desc[13] = "King of Kongfu: Killed 40 Deer Devils";
			desc[14] = "Queen of Ice World: Killed 20 Ice Devils";
		}
		
    }
    
    // Update is called once per frame
    Vector2 m_scroll = new Vector2();
    void Update () 
    {
	// Only the first touch is read, and only while it moves. Its vertical delta is added straight
	// to the scroll offset.
	if (Input.touches.Length > 0)
	{
		if (Input.touches[0].phase == TouchPhase.Moved)
		{
			float t = Input.touches[0].deltaPosition.y;	
			m_scroll.y += t;
		}
	}
	
		m_loginstate.UpdateState();	
	}
    
    public override void OnGUIFunc(float wndwidth, float wndheight, float butWidth, float butHeight, float uiscale)
    {
        if (m_loginstate == null) return;
        // Vertical position of the close button, set one and a fifth button heights above the
        // bottom tenth of the window. For wndheight 600 and butHeight 50 this gives 600 - 60 - 60
        // = 480.
        float yPos = wndheight - wndheight * 0.1f - butHeight * 1.2f;
        float tex_width = GUI.skin.textField.normal.background.width;
        float tex_height = GUI.skin.textField.normal.background.height;
		float uiRate=Screen.height/768f;
        float itemPosX = wndwidth * 0.1f;
        // The first row offset scales with screen width against a 1024-pixel reference, for
        // example 75 at 1024 wide and 150 at 2048.
        float itemPosY = 75f*(Screen.width/1024f);
        float itemSize = 28f;
		GUIStyle listg = GUI.skin.GetStyle("list");
		if(m_loginstate.IsState(MAIN.Instance))
		{
			
			GUI.color = new Color(1, 1, 0);
			if (GameData.Language == 0){
				GUI.Label(new Rect(wndwidth * 0.12f, 115f*(Screen.width/1024f), wndwidth,  50), "成就" );
				GUI.Label(new Rect(wndwidth * 0.72f, 115f*(Screen.width/1024f), wndwidth,  50), "完成度" );
			} else if (GameData.Language == 1){
				GUI.Label(new Rect(wndwidth * 0.12f, 115f*(Screen.width/1024f), wndwidth,  50), "Achievements" );
				GUI.Label(new Rect(wndwidth * 0.72f, 115f*(Screen.width/1024f), wndwidth,  50), "Progress" );
			}
			GUI.color = new Color(1, 1, 1);
			
			int cupsize = 15;
			Rect bigSize = new Rect(10, wndheight * 0.25f, wndwidth * 0.9f, wndheight * 0.5f);
            // The content area is tall enough for all 15 rows of 28 pixels plus the first-row
            // offset, so the view scrolls when that height exceeds the visible half of the window.
            Rect subSize = new Rect(10, wndheight * 0.1f, wndwidth * 0.72f,  cupsize * itemSize + itemPosY);
            m_scroll = GUI.BeginScrollView(bigSize, m_scroll, subSize);
			for (int i = 0; i < cupsize; ++i)
			{
				GUI.color = new Color(1, 1, 0.5f);
				GUI.Label(new Rect(wndwidth * 0.12f, itemPosY, wndwidth * 0.7f,  itemSize), desc[i]);
				
				GUI.color = new Color(1, 1, 1);
				GUI.color = new Color(0, 1, 0);
				// The percentage is truncated toward zero and capped at 100. For example, 7 of 20
				// gives 35, while 25 of 20 gives 125, which becomes 100.
				int perc = (int)(100* ((float)GameData.CupState[i] / (float)GameData.CupMaxCount[i]));
				if (perc > 100) perc = 100;
				if (GameData.Language == 0){
					GUI.Label(new Rect(wndwidth * 0.73f, itemPosY, 100, itemSize), perc + "%");
				} else if (GameData.Language == 1){
					GUI.Label(new Rect(wndwidth * 0.7315f, itemPosY, 125, itemSize), perc + "%");
				}
				GUI.color = new Color(1, 1, 1);
				itemPosY += itemSize;
			}
			GUI.EndScrollView();
			// Closing destroys the parent object first, then switches the world map state back to
			// the main menu.
			if (GUI.Button(new Rect(wndwidth * 0.9f - butWidth * 1.1f, yPos, butWidth, butHeight), "", "CloseBut"))
            {
                Destroy(m_Parent);
                WorldMap.Inst.m_state.SetState(WorldMap.MainMenuMain.Inst);
            }
		}
        
    }
}
