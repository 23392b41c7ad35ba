/*
 * Shows the level-failed screen: a tip for the current level, the score counting down into shells,
 * and buttons that leave for the main menu, the world map or a replay of the loaded scene. Start
 * fills the tip table for the current language and starts the state machine in MAIN. Outside
 * arcade mode, Start also pays the score out as shells and saves game data. Update drives the
 * state machine and the count-down, and OnGUI draws through the base window's OnMyGUI. Each button
 * stores a scene name in m_NextLevel and then switches to LOADING, whose Enter hands that name to
 * a freshly spawned fade object.
 */
using UnityEngine;

[AddComponentMenu("Game/GUI/Window/GameOverWindow")]
public class GameOverWindow : SimpleWindow
{
    public Texture m_UIFail;
    public Texture[] m_Icons;
    public Texture m_Warning;
    public GameObject m_FadeInObj;

    private float m_butWidth;
    private float m_butHeight;

    /// <summary>
    /// Scene to load next. A button must set it before entering LOADING, because LOADING.Enter
    /// reads it at that moment.
    /// </summary>
    string m_NextLevel = string.Empty;
    public StateMachine<GameOverWindow> m_state;
    string txt = string.Empty;
    /// <summary>
    /// One tip per level, indexed by level number minus one. Every entry stays null when the
    /// language is neither 0 nor 1.
    /// </summary>
    string[] m_tips;
    /// <summary>
    /// Seconds to wait before the count-down starts. After the first step it is reset to a tiny
    /// value, so one step runs per frame.
    /// </summary>
    float m_unitTimer = 1.5f;
    /// <summary>
    /// Score still left to count down on screen, in steps of 50. It stays 0 in arcade mode.
    /// </summary>
    int m_UnitPoint = 0;
    int m_uistate = 0;
    /// <summary>
    /// Shell count shown on screen. It starts from the total held before this game's reward and
    /// rises by one per count-down step.
    /// </summary>
    int m_gold = 0;


    // Use this for initialization
 
    void Start()
    {
        // Thirty-two slots, one per level, so GameManager.LevelNum must be between 1 and 32 when
        // the window draws.
        m_tips = new string[32];
        if( GameData.Language == 0 )
        {
            m_tips[0] = "战士的攻击范围小，但有更高的攻击力，弓箭手对空战斗力强。";
            m_tips[1] = "驯兽师可以使敌人进入虚弱状态，被虚弱的敌人，更容易消灭。";
            m_tips[2] = "宠物狼不需要花费资源，是前期地面部队的好帮手。";
            m_tips[3] = "给士兵升级可以大副提高战斗力！一个2级士兵的作用可能大于两个1级士兵！升级驯兽师花费少,但作用明显!";
            m_tips[4] = "危急时刻可以用落石砸向敌人。注意，宠物不能升级。";
            m_tips[5] = "3级驯兽师可以100%虚弱敌人。对于强大的敌人，只有被虚弱后才更容易消灭。";
            m_tips[6] = "今天运气不好，不是吗？卖掉前期多余的士兵会换取更多的肉来给其它士兵升级。";
            m_tips[7] = "也许你需要图腾炸弹或落石来对付强大的敌人，注意驯兽师和弓箭手的位置。";

            m_tips[8] = "战士无法攻击水面上的敌人，弓箭手对水作战也不理想。游戏初期有一个高等级的弓箭手可以有效抵御敌人的攻势。";
            m_tips[9] = "渔夫对水面上的敌人有特效！但光靠渔夫也是不够的，你需要利用仅有的陆地资源。";
            m_tips[10] = "把箱子投入水中，你可以让其它地面部队配合渔夫作战,驯兽师是渔夫的好拍档。";
            m_tips[11] = "本关资源较少。注意驯兽师和箱子的位置，在她周围合理利用青蛙会使游戏前期更轻松。";
            m_tips[12] = "有效利用仅有的陆地资源，让驯兽师在陆地建立第一道防线，在水面上建立强大的水军。";
            m_tips[13] = "在水的世界，渔夫就是主宰！但是，别忘了建造几个驯兽师哦！男女搭配，干活不累！在游戏进行到中期之后要有一支强大的对空部队。";
            m_tips[14] = "今天运气不好，不是吗？卖掉前期多余的士兵会换取更多的肉来给其它士兵升级。";
            m_tips[15] = "注意敌人出生点交汇的路口，也别忘了近在咫尺的那个。";

            m_tips[16] = "夜晚，取得的食物较少，士兵会睡觉，舞娘能唤醒周围8格内的伙伴，并提高他们的战斗力。注意，宠物不会睡觉。";
            m_tips[17] = "宠物蝙蝠对空威力大，是野人们的好帮手！从此以后，弓箭手减负了！";
            m_tips[18] = "虽然宠物蝙蝠能力不错，但对付后期强大的空中敌人，弓箭手还是必须的！";
            m_tips[19] = "用笼子消灭敌人会获取更多的肉，但笼子的威力较小，适合埋伏在场景后方。笼子直到起作用之前是不会消失的。";
            m_tips[20] = "游戏后期空军较多，注意驯兽师和弓箭手的分布。";
            m_tips[21] = "对于一些太强的敌人，毒药是解决问题的好办法。";
            m_tips[22] = "今天运气不好，不是吗？卖掉前期多余的士兵会换取更多的肉来给其它士兵升级。";
            m_tips[23] = "注意敌人有3条进攻路线，怎么合理布置士兵？考验你实力的时刻来临了！";

            m_tips[24] = "冬天是敌人兵强马壮的时候，它们已经变得皮糙肉厚了。用大力士给予沉重的一击吧！把大力士安排在舞娘周围，能提升不少攻击速度！";
            m_tips[25] = "当你发现敌人大军汹涌澎湃的时候，用冰块将它们冻结吧！";
            m_tips[26] = "冬天是敌人兵强马壮的时候，它们已经变得皮糙肉厚了。用大力士给予沉重的一击吧！把大力士安排在舞娘周围，能提升不少攻击速度！";
            m_tips[27] = "渔夫是水上的主宰。别忘了购买武器增加实力哦！";
            m_tips[28] = "合理运用之前的战术才能找到过关的方法。别忘了购买武器增加实力哦！";
            m_tips[29] = "合理运用之前的战术才能找到过关的方法。别忘了购买武器增加实力哦！";
            m_tips[30] = "今天运气不好，不是吗？卖掉前期多余的士兵会换取更多的肉来给其它士兵升级。";
            m_tips[31] = "这是最后的战役，尽情的发挥吧！胜利就在前方！";
        }
        else if( GameData.Language == 1 )
        {
            m_tips[0] = "Swordsman has small defense area but high damage power. Archer is only good for the sky.";
            m_tips[1] = "Tamer can weaken the enemies which makes them easier to be killed.";
            m_tips[2] = "Pet Wolfdog is a free resource and they are good helpers, particulary earlier on in the battle.";
            m_tips[3] = "Upgrade the soldiers can improve your defense. One second level soldier is better than two first level soldiers. The Tamer can be upgraded cheaply and the effect is remarkable.";
            m_tips[4] = "In \"emergency\" situation, use the Falling Stone to kill enemies. Notice that animals can NOT be upgraded.";
            m_tips[5] = "Third level Tamer is very effective in weakening the enemies. For strong enemies, they can be killed much easier after being weaken.";
            m_tips[6] = "Not so lucky today? Try sell some of the extra soldiers earlier on to gain meat which can be used to upgrade other soldiers.";
            m_tips[7] = "May be you should consider using The Red Bomb or the Falling Stone to help kill the stronger enemies. Be more strategic in placing the Tamers and the Archers.";


            m_tips[8] = "Swordsman can NOT kill enemies in water. Archer is also not ideal for fighting in the water. For the beginning waves, consider using an upgraded Archer to defend against enemies' attack.";
            m_tips[9] = "Fisherman is most effective for fighting in the water. But them alone is not enough. You need to use the scarce ground resources.";
            m_tips[10] = "The Wooden Crate can float on water to force enemies to come out of water. It's very helpful for ground units.Tamer is a great partner for the Fisherman.";
            m_tips[11] = "This level has limited resources. Be strategic in how you place the Tamers and surround her with Pet Frogs. This can help you win the battle.";
            m_tips[12] = "You need to effectively use the limited ground. Use the Tamers to build the first line of defense on the ground, then build a stronger defense over the waterway.";
            m_tips[13] = "Fisherman rules the waterway. But don't forget to use the Tamers to help out the fishermen.You need to build a strong air defense during the second half of the battle.";
            m_tips[14] = "Not so lucky today? Try sell some of the extra soldiers earlier on to gain meat which can be used to upgrade other soldiers.";
            m_tips[15] = "Pay attention to where the enemies are coming from. Don't forget the one that is close to home.";


            m_tips[16] = "The amount of meat you can collect at night is less. Soldiers can also fall asleep. Dancers can help keep the soldiers awake and improve their power. Notice though that pet animals do not sleep.";
            m_tips[17] = "Pet Bats have strong air attack power. They are good aerial defender.";
            m_tips[18] = "Although the Pet Bat is useful for aerial defense, but the Archers are necesssary for later waves.";
            m_tips[19] = "If you use the Cage to capture an animal, you will gain more meat. But the Cage's power is weak. Place them at the end of the battlefield. They will not dispear until an animal run into it.";
            m_tips[20] = "The later waves have strong \"air force\", be strategic in placing the Tamers and the Archers.";
            m_tips[21] = "For the ultra strong enemies, Poison may be the best solution.";
            m_tips[22] = "Not so lucky today? Try sell some of the extra soldiers earlier on to gain meat which can be used to upgrade other soldiers.";
            m_tips[23] = "Notice that enemies can have 3 routes for attack. This level test your skill in strategically placing your resources.";

            m_tips[24] = "Enemies are getting stronger and fatter during winter months. Use the Giant to help \"soften them up\". Keep him close to the Dancer will help speed up his speed of attack.";
            m_tips[25] = "When you see a large wave of enemies coming, don't panic, use the Freezing Ice power.";
            m_tips[26] = "Enemies are getting stronger and fatter during winter months. Use the Giant to help \"soften them up\". Keep him close to the Dancer will help speed up his speed of attack.";
            m_tips[27] = "Fisherman rules the waterway. Don't forget to upgrade your weapons.";
            m_tips[28] = "Some of the old techniques may help you win this battle. Don't forget to upgrade your weapons to strengthen your defense.";
            m_tips[29] = "Some of the old techniques may help you win this battle. Don't forget to upgrade your weapons to strengthen your defense.";
            m_tips[30] = "Not so lucky today? Try sell some of the extra soldiers earlier on to gain meat which can be used to upgrade other soldiers.";
            m_tips[31] = "This is the last battle. Stay focused. Victory is near!";
        }

        // The state machine is created before the arcade check, so Update and the buttons work in
        // both modes.
        m_state = new StateMachine<GameOverWindow>(this);
        m_state.SetState(MAIN.Instance);
        // Arcade play skips the reward and the save, leaving the score and shell figures at zero.
        if( PlayerController.Inst.m_ArcadePlayMode )
        {
            return;
        }

        m_UnitPoint = PlayerController.Inst.m_Score;
        // Gold is read before SetGold so the display can count up from the old total. The amount
        // passed is the number of whole blocks of 50, e.g. a score of 175 gives 175 / 50 = 3.
        m_gold = GameData.Gold;
        GameData.SetGold(m_UnitPoint / 50);
        // IsContinue is cleared and then written out with the rest of the game data by
        // SaveGameData.
        GameData.IsContinue = 0;
        GameData.SaveGameData();
    }

    protected override void SetupGUI()
    {       
        base.SetupGUI();

        // Button size comes from the background texture of the skin's CloseBut style and shrinks
        // to 60% on UI scales below 0.6.
        m_butWidth = GUI.skin.GetStyle("CloseBut").normal.background.width;
        m_butHeight = GUI.skin.GetStyle("CloseBut").normal.background.height;
        if (m_UIScale < 0.6f)
        {
            m_butWidth *= 0.6f;
            m_butHeight *= 0.6f;
        }
    }
	
		
    void Update ()
    {	
	    // In MAIN this ends up calling OnUpdate; in LOADING it does nothing.
	    m_state.UpdateState();
        if (!PlayerController.Inst.m_ArcadePlayMode)
        {
            // Trace for a score of 120: after 1.5 s one frame gives 70 and shells +1, the next
            // gives 20 and +1, and the next goes to -30, which is clamped to 0 with no shell. The
            // loop then stops because m_UnitPoint is no longer above 0.
            if (m_unitTimer > 0)
                m_unitTimer -= Time.deltaTime;
            if (m_unitTimer <= 0 && m_UnitPoint > 0)
            {
                m_UnitPoint -= 50;
                // The last partial block of 50 adds no shell, an exact one does: a score of 100
                // shows two increments, matching the 2 that Start paid.
                if (m_UnitPoint >= 0)
                {
                    m_gold++;
                }
                else
                    m_UnitPoint = 0;

                // A tiny positive value means the next frame's decrement expires the timer again,
                // so the count-down advances once per frame.
                m_unitTimer = 0.001f;
            }
        }
   }

    void OnGUI()
    {
        // The skin is set on every GUI pass because GUI.skin applies to the current GUI calls,
        // before the base window draws and calls OnMyWindow.
        GUI.skin = m_Skin;	
        OnMyGUI();
    }

    protected override void OnMyWindow(int id)
    {
        base.OnMyWindow(id);

        // Failure banner, centred horizontally at 3% of window height and scaled by the UI scale.
        GUI.DrawTexture(new Rect(m_wndWidth * 0.5f - m_UIFail.width * m_UIScale * 0.5f, m_wndHeight * 0.03f, m_UIFail.width * m_UIScale, m_UIFail.height * m_UIScale), m_UIFail, ScaleMode.ScaleToFit);
        float yPos = m_wndHeight * 0.26f;

        if (GameData.Language == 0)
        {
            this.txt = "小技巧:";
        }
        else if(GameData.Language == 1)
        {
            this.txt = "Tips:";
        }
        GUI.DrawTexture(new Rect(m_wndWidth * 0.12f, yPos, m_Warning.width, m_Warning.height), m_Warning);
        
        GUI.color = new Color(1, 1, 0);
        // Level 1 reads m_tips[0] and level 32 reads m_tips[31]. The text wraps in a box 59% of
        // the window wide.
        GUI.Label(new Rect(m_wndWidth * 0.25f, yPos, m_wndWidth * 0.59f, m_wndHeight * 0.5f), m_tips[GameManager.LevelNum - 1], "SimpleText");

        // GUI.color carries over to later GUI calls, so it goes back to white after each yellow
        // label.
        GUI.color = new Color(1, 1, 1);
       

        // Icons are drawn smaller on larger UI scales: 0.8 becomes 0.6, while 0.5 and below stay
        // unchanged.
        float sc = m_UIScale;
        if (sc > 0.5f)
            sc -= 0.2f;

        // The score row sits at 55% of window height and the shell row 10% lower, at 65%.
        yPos = m_wndHeight * 0.45f;
        float ypos1 = m_wndHeight * 0.1f;
        yPos += ypos1;

        string txt = string.Empty;
        string txt1 = string.Empty;
        if (GameData.Language == 0)
        {
            txt = "单位得分";
            txt1 = "贝壳数量";
        }
        else if (GameData.Language == 1)
        {
            txt = "Score";
            txt1 = "Shell";
        }

        // Icon and label x positions use Screen.width rather than the window width. On both rows
        // the value label starts after the width of m_Icons[1] plus 20 pixels.
        GUI.DrawTexture(new Rect(Screen.width * 0.112f, (yPos - m_Icons[0].height * sc * 0), m_Icons[0].width * sc, m_Icons[0].height * sc), m_Icons[0]);
        GUI.Label(new Rect(Screen.width * 0.175f, yPos, 200, 30), txt);
        GUI.color = new Color(1, 1, 0);
        GUI.Label(new Rect(Screen.width * 0.175f + m_Icons[1].width * sc + 20, yPos, 200, 30), m_UnitPoint.ToString());
        GUI.color = new Color(1, 1, 1);
        yPos += ypos1;
        GUI.DrawTexture(new Rect(Screen.width * 0.108f, (yPos - m_Icons[1].height * sc * 0), m_Icons[1].width * sc, m_Icons[1].height * sc), m_Icons[1]);
        GUI.Label(new Rect(Screen.width * 0.175f, yPos, 200, 30), txt1);

        GUI.color = new Color(1, 1, 0);
        GUI.Label(new Rect(Screen.width * 0.175f + m_Icons[1].width * sc + 20, yPos, 200, 30), m_gold.ToString());
        GUI.color = new Color(1, 1, 1);

        float butWidth = m_butWidth;
        float butHeight = m_butHeight;
        // Buttons share one row, 1.2 button heights above the bottom tenth of the window.
        float lineSpace = m_wndHeight - m_wndHeight * 0.1f - butHeight * 1.2f;
                
        // The row holds menu at centre minus three widths, world map centred on the middle, and
        // replay at centre plus two widths.
        if (GUI.Button(new Rect(m_wndWidth / 2 - butWidth*3 , lineSpace, butWidth, butHeight), string.Empty, "return"))
        {
            m_NextLevel = "MainMenu";
            m_state.SetState(LOADING.Instance);
        }

        // Arcade mode greys out only the world-map button, and GUI.enabled is turned back on
        // before replay.
        if (PlayerController.Inst.m_ArcadePlayMode)
            GUI.enabled = false;
        if (GUI.Button(new Rect(m_wndWidth / 2 - butWidth / 2, lineSpace, butWidth, butHeight), string.Empty, "ButHelp"))
        {
            m_NextLevel = "WorldMap";
            m_state.SetState(LOADING.Instance);
        }


        GUI.enabled = true;
        if (GUI.Button(new Rect(m_wndWidth/2 + butWidth*2, lineSpace, butWidth, butHeight), string.Empty,"replay"))
        {
            // Replay reloads whichever scene is currently loaded.
            m_NextLevel = Application.loadedLevelName;
            m_state.SetState(LOADING.Instance);
        }
    }
	
		
    // state class
    public class MAIN : State<GameOverWindow>
    {
        /// <summary>
        /// One shared instance serves every window, so the state keeps no per-window data.
        /// </summary>
        public static MAIN Instance = new MAIN();

        public override bool Enter(GameOverWindow t)
        {
            return false;
        }

        public override bool Execute(GameOverWindow t)
        {
            // While in this state the window's OnUpdate runs once per Update.
            t.OnUpdate();
            return true;
        }

        public override bool Exit(GameOverWindow t)
        {
            return false;
        }
    }

    public class LOADING : State<GameOverWindow>
    {
        /// <summary>
        /// Shared singleton as well; its oldtime field is overwritten by whichever window last
        /// entered it.
        /// </summary>
        public static LOADING Instance = new LOADING();
        float oldtime;
        public override bool Enter(GameOverWindow t)
        {
            oldtime = Time.time;
            t.SetToBackground();
            // m_FadeInObj must carry a FadeImage component, or GetComponent returns null and the
            // next line throws.
            GameObject fadeinObj = (GameObject)Instantiate(t.m_FadeInObj);
            FadeImage f = fadeinObj.GetComponent<FadeImage>();
            f.m_NextLevelName = t.m_NextLevel;

            return false;
        }

        public override bool Execute(GameOverWindow t)
        {           
            // Once this state is active, OnUpdate is no longer called for the window.
            return true;
        }

        public override bool Exit(GameOverWindow t)
        {
            return false;
        }
    }
}
