/*
 * Shop screen: Start lays out a background, a 3 by 7 grid of up to 17 item buttons and two shop
 * buttons, then puts a StateMachine in ShopMain. While in ShopMain, Update polls the items to pick
 * a selection; on frames with no item hit it polls the shop buttons, where hit 1 buys the selected
 * item if GameData.Gold covers its cost and hit 4 leaves. A purchase marks the item sold out,
 * records it, deducts gold and recounts two CupState entries. OnGUI shows the current message or
 * the selected item's description plus the gold total, and ShopLoading saves data and fades to
 * WorldMap.
 */
using UnityEngine;

public class Shop : MonoBehaviour
{
    /// <summary>
    /// Length of m_Items and m_ItemDesp; the grid has 21 slots, so the last row is partly empty,
    /// and layout also stops at m_ItemPrefabs.Length.
    /// </summary>
    protected const int ITEMCOUNT = 17;
    protected const int ROW = 3;
    protected const int COL = 7;
    public Texture m_ShopImage;
    public GameObject[] m_ItemPrefabs;
    public GameObject[] m_ShopButtons;
    protected GUIButton[] m_ShopButs;
    protected GUIShopItem[] m_Items;
    public Texture m_GoldTexture;

    public GameObject m_FadeImage;
    public GameObject TextPrefab;
    public GUISkin m_Skin;
    protected GUIText m_Writer;
    private float m_bakX;
    private float m_bakY;
    private float m_uiscale = 1.0f;

    /// <summary>
    /// Index into m_Items of the selected item, or -1 when none is selected.
    /// </summary>
    private int m_ActivItemID = -1;
    protected string[] m_ItemDesp = new string[ITEMCOUNT];
    public AudioClip m_Purchase;

    public StateMachine<Shop> m_state;
    private float m_Timer;
    private bool m_Debug = false;
    private string m_NextLevelName = "WorldMap";
    
    private void Start()
    {
        // Without initialized data, data is set up here and m_Debug makes every item appear
        // regardless of unlock keys.
        if (!GameData.IsInitialized)
        {
            m_Debug = true;
            GameData.IniAllData();
        }

        // Language is set to 1 just before the check, so the English texts are loaded.
        GameData.Language = 1;
        if (GameData.Language == 0)
        {
            m_str = "购买不同的商品需要花费相应的贝壳，你可以在战斗中积累它们！";
            m_ItemDesp[0] = "[粗铁剑],战士的2级武器，身长较长，做工精良.";
            m_ItemDesp[1] = "[寒铁剑],战士的3级武器，千年寒铁打造，锋利无比.";

            m_ItemDesp[2] = "[红之弓],弓箭手的2级武器，装饰精美，威力大.";
            m_ItemDesp[3] = "[虹之弓],弓箭手的3级武器，采用上等材质制作，威力强劲.";

            m_ItemDesp[4] = "[蟒蛇鞭],驯兽师的2级武器，用千年蟒蛇皮制作，明显提高驯兽师的能力.";
            m_ItemDesp[5] = "[荆棘鞭],驯兽师的3级武器，带有荆棘的秘制鞭子，大副提高驯兽师的能力.";

            m_ItemDesp[6] = "[火神鱼叉],渔夫的2级武器，火神喜爱的兵器，使用高温灼烧水生动物.";
            m_ItemDesp[7] = "[河神鱼叉],渔夫的3级武器，水神喜爱的兵器，能征服一切水生动物.";

            m_ItemDesp[8] = "[巨石块],大力士的2级武器，巨大的石块，威力巨大.";
            m_ItemDesp[9] = "[刺铁球],大力士的3级武器，带刺的铁球，威力无穷.";

            m_ItemDesp[10] = "[魔力手鼓],舞娘的手鼓,上面镶嵌着宝石,拥有神秘的力量，是拉拉队长的必备之物.";

            m_ItemDesp[11] = "[狼骑暴击],宠物狼技能,一定概率攻击力加倍.";
            m_ItemDesp[12] = "[巨毒水泡],宠物蛙技能,一定概率攻击有毒.";
            m_ItemDesp[13] = "[超级声波],宠物蝙蝠技能,增加宠物蝙蝠的攻击力.";

            m_ItemDesp[14] = "[A兵符],解锁1个兵符槽.";
            m_ItemDesp[15] = "[B兵符],再解锁1个兵符槽.";
            m_ItemDesp[16] = "[C兵符],再再解锁1个兵符槽.";
        }
        else if (GameData.Language == 1)
        {
            m_str = "Different weapon costs different number of shell. You can earn shell from doing battles.";
            m_ItemDesp[0] = "[Steel Sword] 2nd level for Swordsman. It's bigger and more powerful.";
            m_ItemDesp[1] = "[Cold Steel Sword] 3rd level for Swordsman. It's made from cold iron with forging.";

            m_ItemDesp[2] = "[Red Bow] 2nd level for Archer. It's beautifully decorated and has strong aerial power.";
            m_ItemDesp[3] = "[Rainbow Bow] 3rd level for Archer. Made with the best of material and is the most powerful.";

            m_ItemDesp[4] = "[Serpent Whip] 2nd level for Tamer. It's made of thousand year old serpent skin.";
            m_ItemDesp[5] = "[Spiky Vine Whip] 3rd level for Tamer. It is made with the spikiest vine, Greatly improve her power.";

            m_ItemDesp[6] = "[Fire Spear] 2nd level for Fisherman. It's Fire Goddess' favorite weapon.";
            m_ItemDesp[7] = "[River God Spear] 3rd level for Fisherman. It's water Goddess' favorite weapon.";

            m_ItemDesp[8] = "[Giant Stone] 2nd level for Giant. This huge stone has damage power.";
            m_ItemDesp[9] = "[Spiky Iron Ball] 3rd level for Giant. This is the deadliest.";

            m_ItemDesp[10] = "[Magic Tamborine] For Dancer. The gems on the Tamborine give it magic power.";

            m_ItemDesp[11] = "[Iron Paw] Special skill for Pet Wolfdog. Its attack power double with certain chances.";
            m_ItemDesp[12] = "[Poisonous Saliva] Pet Frog will spit out poisonous saliva at random.";
            m_ItemDesp[13] = "[Ultrasound] It strengthens Pet Bat's attack power.";

            m_ItemDesp[14] = "Unlock one slot";
            m_ItemDesp[15] = "Unlock one slot";
            m_ItemDesp[16] = "Unlock one slot";
        }
        

        // Width against 1024, capped at 1 with no lower bound.
        m_uiscale = Screen.width / 1024.0f;
        if (m_uiscale > 1)
            m_uiscale = 1;
        GameObject go = Core.CreateGUITexture(m_ShopImage, m_uiscale, false);
        GUITexture gui = go.GetComponent<GUITexture>();
        m_bakX = 20 * m_uiscale;
        // The background is placed in screen pixels, then converted to viewport for the
        // GUITexture. E.g. at 1024 by 768 with a 600 px image, scale 1 gives x 20 and y 391.7 -
        // 297 = 94.7.
        m_bakY = Screen.height * 0.51f - gui.texture.height * 0.495f  * m_uiscale;
        gui.transform.position = Camera.main.ScreenToViewportPoint(new Vector3((m_bakX), (m_bakY) , 0));

        float w = m_ItemPrefabs[0].GetComponent<GUIShopItem>().m_ButtonSkin[0].width * m_uiscale;
        float h = m_ItemPrefabs[0].GetComponent<GUIShopItem>().m_ButtonSkin[0].height * m_uiscale;
        
        // Grid origin is 83 and 439 scaled pixels from the background corner; columns step by w +
        // 15 and rows go down by h + 36. A 64 px item at scale 1 puts column j at bakX + 79j.
        float bakX = m_bakX + 83 * m_uiscale;
        float bakY = m_bakY + 439 * m_uiscale;
        m_Items = new GUIShopItem[ITEMCOUNT];

        int index = 0;
        for (int i = 0; i < ROW; ++i)
        {
            for (int j = 0; j < COL; ++j)
            {
                if (index >= m_ItemPrefabs.Length)
                    break;

                Vector3 pos = Camera.main.ScreenToViewportPoint(new Vector3(bakX + j * (w + 15 * m_uiscale), bakY - i * (h + 36 * m_uiscale), 1));

                // Item n is created only if key n + 15 is unlocked; otherwise m_Items[n] stays
                // null and Update skips it, so an item's index always matches its grid slot.
                if (GameData.IsUnlockKey((GameData.KeyID)(index + 15)) || m_Debug)
                {
                    GameObject obj = (GameObject)Instantiate(m_ItemPrefabs[index], pos, Quaternion.identity);
                    m_Items[index] = obj.GetComponent<GUIShopItem>();
                    m_Items[index].Ini();
                    m_Items[index].SetScale(m_uiscale);
                    // Items already bought are still created but marked sold out.
                    if (GameData.IsPurchaseShopItem(m_Items[index].m_ItemID))
                    {
                        m_Items[index].SetSoldOut();
                    }
                }
                
                ++index;
            }

            if (index >= m_ItemPrefabs.Length)
                break;
        }

        // Two slots regardless of m_ShopButtons.Length. Button 0 goes at viewport 0.82, 0.2 with
        // fixed scale 0.9; any other at 0.92, 0.01 with the UI scale floored at 0.5.
        m_ShopButs = new GUIButton[2];
        for (int i = 0; i < m_ShopButtons.Length; ++i)
        {
            Vector3 pos = new Vector3();
            float scale = m_uiscale;
            if (i == 0)
            {
                pos = new Vector3(0.82f, 0.2f, 1);
                scale = 0.9f;
            }
            else
            {
                pos = new Vector3(0.92f, 0.01f, 1);
                if (scale < 0.5f)
                    scale = 0.5f;
            }
            
            m_ShopButs[i] = GUIButton.CreateButton(m_ShopButtons[i], pos);
            m_ShopButs[i].SetScale(scale);
        }

        m_state = new StateMachine<Shop>(this);
        m_state.SetState(ShopMain.Inst);
    }

    /// <summary>
    /// Field initializers run before Start, so the Language branch there overwrites this default
    /// hint.
    /// </summary>
    private string m_str = "购买不同的商品需要花费相应的贝壳，你可以在战斗中积累它们！";
    private void Update()
    {
        
        m_state.UpdateState();

        // Nothing is polled while in any other state, such as leaving.
        if (!m_state.IsState(ShopMain.Inst))
            return;

        int b = -1;
        for (int i = 0; i < m_Items.Length; i++)
        {
            if (m_Items[i] == null)
                continue;

            // The returned hit is used directly as an index into m_Items below.
            int hit = m_Items[i].UpdateState();
            if (hit >= 0)
                b = hit;
        }

        // Item hits take priority; shop buttons are only polled on frames with no item hit.
        if (b >= 0)
        {
            if (m_ActivItemID >= 0)
            {
                m_Items[m_ActivItemID].SetOnActiv(false);
            }
            // Only one item is highlighted at a time: the previous selection is turned off first.
            m_Items[b].SetOnActiv(true);
            m_ActivItemID = b;
        }
        else
        {
            b = -1;
            string str = "你的贝壳数量不够!";
            if (GameData.Language == 1)
            {
                str = "You don't have enough shells. You can earn more shells by playing!";
            }
            for (int i = 0; i < m_ShopButtons.Length; i++)
            {
                int hit = m_ShopButs[i].UpdateState();
                if (hit == 1)
                {
                    if (m_ActivItemID >= 0)
                    {
                        // Too few shells: the message is shown and the selection cleared, so OnGUI
                        // stops replacing it with the description, and this button does not buy.
                        if (m_Items[m_ActivItemID].m_cost > GameData.Gold)
                        {
                            m_str = str;
                            m_Items[m_ActivItemID].SetOnActiv(false);
                            m_ActivItemID = -1;
                        }
                        else
                        {
                            b = hit;
                        }

                    }
                    else
                    {
                        // Buy with nothing selected just restores the default hint in the current
                        // language.
                        m_str = "购买不同的商品需要花费相应的贝壳，你可以在战斗中积累它们！";
                        if (GameData.Language == 1)
                        {
                            m_str = "Different weapon costs different number of shell. You can earn shell from doing battles.";
                        }
                    }
                }
                else if (hit == 4)
                {
                    b = hit;
                }
            }

            if (b < 0)
                return;

            if (b == 1 )
            {
                if (m_ActivItemID >= 0)
                {
                    if (m_Purchase != null && GameData.EnableSound)
                    {
                        audio.PlayOneShot(m_Purchase);
                    }
                    // Sold-out state, purchase record and gold are updated together; clearing the
                    // selection lets the thank-you message show.
                    m_Items[m_ActivItemID].SetSoldOut();
                    GameData.PurchaseShopItem((GameData.ShopItemID)m_ActivItemID);
                    GameData.Gold -= m_Items[m_ActivItemID].m_cost;
                    m_ActivItemID = -1;
                    m_str = "谢谢惠顾!";
                    if (GameData.Language == 1)
                    {
                        m_str = "Thank you for shopping!";
                    }

                    // Both counters are rebuilt from zero on each purchase so they never
                    // double-count: entry 3 counts how many of nine listed items are bought, entry
                    // 4 how many of five.
                    GameData.CupState[3] = 0;
                    GameData.CupState[4] = 0;

                    if (GameData.IsPurchaseShopItem(GameData.ShopItemID.MeleeWeaponV2))
                    {
                        GameData.CupState[3] += 1;
                    }

                    if (GameData.IsPurchaseShopItem(GameData.ShopItemID.ArrowWeaponV2))
                    {
                        GameData.CupState[3] += 1;
                    }

                    if (GameData.IsPurchaseShopItem(GameData.ShopItemID.BeastMasterWeaponV2))
                    {
                        GameData.CupState[3] += 1;
                    }

                    if (GameData.IsPurchaseShopItem(GameData.ShopItemID.SpearWeaponV2))
                    {
                        GameData.CupState[3] += 1;
                    }

                    if (GameData.IsPurchaseShopItem(GameData.ShopItemID.WizardWeaponV2))
                    {
                        GameData.CupState[3] += 1;
                    }

                    if (GameData.IsPurchaseShopItem(GameData.ShopItemID.GaintWeaponV2))
                    {
                        GameData.CupState[3] += 1;
                    }

                    if (GameData.IsPurchaseShopItem(GameData.ShopItemID.WolfSkill))
                    {
                        GameData.CupState[3] += 1;
                    }

                    if (GameData.IsPurchaseShopItem(GameData.ShopItemID.WaterSkill))
                    {
                        GameData.CupState[3] += 1;
                    }

                    if (GameData.IsPurchaseShopItem(GameData.ShopItemID.FlySkill))
                    {
                        GameData.CupState[3] += 1;
                    }

                    if (GameData.IsPurchaseShopItem(GameData.ShopItemID.MeleeWeaponV3))
                    {
                        GameData.CupState[4] += 1;
                    }

                    if (GameData.IsPurchaseShopItem(GameData.ShopItemID.ArrowWeaponV3))
                    {
                        GameData.CupState[4] += 1;
                    }

                    if (GameData.IsPurchaseShopItem(GameData.ShopItemID.BeastMasterWeaponV3))
                    {
                        GameData.CupState[4] += 1;
                    }

                    if (GameData.IsPurchaseShopItem(GameData.ShopItemID.SpearWeaponV3))
                    {
                        GameData.CupState[4] += 1;
                    }

                    if (GameData.IsPurchaseShopItem(GameData.ShopItemID.GaintWeaponV3))
                    {
                        GameData.CupState[4] += 1;
                    }
                }
            }
            else if (b == 4)
            {
                // Hit 4 leaves the shop.
                m_state.SetState(ShopLoading.Inst);
            }
        }
    }

    private void OnGUI()
    {
        GUI.skin = m_Skin;
        // While an item is selected its description overwrites m_str every frame, so messages set
        // in Update show only once the selection is cleared.
        if (m_ActivItemID >= 0)
        {
            m_str = m_ItemDesp[m_ActivItemID];
        }

        GUI.color = new Color(1, 1, 1);
        // The message box is placed relative to the background corner and scaled like the grid.
        GUI.Label(new Rect(m_bakX + 80 * m_uiscale, m_bakY + 478 * m_uiscale, 650 * m_uiscale, 400), m_str, "SimpleText");
        GUI.DrawTexture(new Rect(Screen.width * 0.8f, Screen.height * 0.8f, m_GoldTexture.width * m_uiscale, m_GoldTexture.height * m_uiscale), m_GoldTexture, ScaleMode.ScaleToFit);

        // The gold total is drawn right of the icon in a yellow tint, then white is restored.
        GUI.color = new Color(1, 1, 0.7f);
        GUI.Label(new Rect(Screen.width * 0.8f + m_GoldTexture.width * m_uiscale, Screen.height * 0.8f + m_GoldTexture.height * m_uiscale * 0.3f, 200, 50), GameData.Gold.ToString(), "NumberText");
        GUI.color = new Color(1, 1, 1);
        
    }

    /// <summary>
    /// Overrides nothing; Update checks for this state before handling any input.
    /// </summary>
    public class ShopMain : State<Shop>
    {
        public static ShopMain Inst = new ShopMain();

    };

    public class ShopLoading : State<Shop>
    {
        public static ShopLoading Inst = new ShopLoading();
        public override bool Enter(Shop t)
        {
            // Saving first keeps purchases made here before the fade loads WorldMap.
            GameData.SaveGameData(); 
            GameObject obj = (GameObject)Instantiate(t.m_FadeImage);
            FadeImage fi = obj.GetComponent<FadeImage>();
            fi.m_NextLevelName = t.m_NextLevelName;
            t.m_Timer = 0.4f;

            return false;
        }

        public override bool Execute(Shop t)
        {

            return true;
        }

        public override bool Exit(Shop t)
        {

            return true;
        }

    };

}
