/*
 * Holds the whole game's persistent state in static fields: the user roster, per-level scores and
 * stars, unlocked keys, owned and equipped guard items, shop purchases and cup progress, plus
 * in-battle counters. ReadGameData resets everything through IniAllData, marks the store
 * initialized and then overlays values from PlayerPrefs, falling back to the defaults it just set.
 * SaveGameData writes the same PlayerPrefs keys back and does nothing before that first load. The
 * roster goes through SaveUserData into a LocalStream instead, which also needs a selected user.
 * The unlock, purchase and scoring helpers rely on KeyID sharing its first fifteen values with
 * ItemMapID and its next seventeen with ShopItemID shifted by GuardItemCount.
 */
using System;
using System.IO;
using UnityEngine;
using Webman;
using System.Security.Cryptography;

public static class GameData
{
    public const string USERFILE = "A8UserAccount.dat";
    public const int MAXUSER = 15;
    public const string DATAFILENAME = "A8WildmanWar";
    /// <summary>
    /// VERSION is the first value SaveUserData writes, ahead of the selected name and the roster.
    /// </summary>
    public const short VERSION = 2;

    public const int MAX_LEVELS = 32;
    public const int MAX_ITEMS = 15;
    /// <summary>
    /// Length of ActivGuardItems; MaxActivItemSlot starts at 5 and the three item boxes each add
    /// one on first purchase, reaching this 8.
    /// </summary>
    public const int MAXACTIVIITEMSLOTS = 8;
    public const int MAX_KEYS = 60;
    /// <summary>
    /// Also the offset that maps ShopItemID onto KeyLists: shop id n lives at KeyLists[n + 15], so
    /// MeleeWeaponV2 (0) lands on KeyID.MeleeWeaponV2 (15).
    /// </summary>
    public const int GuardItemCount = 15;
    public const int MaxShopItems = 21;
    public const int MaxCups = 15;
    public static int IsLiteVersion = 0;

    /// <summary>
    /// One flag per ItemMapID 0..14, set to 1 when the item is owned; allocated by IniGuardItemLib,
    /// so it is null until IniAllData runs.
    /// </summary>
    public static int[] AllGuardItems;
    /// <summary>
    /// Equipped toolbar; only the first ActivGuardItemCount entries hold items, and only those are
    /// saved and loaded.
    /// </summary>
    public static ItemMapID[] ActivGuardItems;

    /// <summary>
    /// Unlock flags indexed by KeyID, 1 for unlocked; allocated by IniKeyList.
    /// </summary>
    public static byte[] KeyLists;
    /// <summary>
    /// Indexed by ShopItemID and set to 1 by PurchaseShopItem.
    /// </summary>
    public static byte[] PurchasedShopItems;

    public static int GameMode = 1;
    /// <summary>
    /// Set only by ReadGameData; both save methods return false while it is false, so saving before
    /// the first load writes nothing.
    /// </summary>
    public static bool IsInitialized = false;
    public static int UserCount = 0;
    /// <summary>
    /// Roster of up to MAXUSER profiles; the first UserCount entries are in use and RemovewUser
    /// keeps them packed.
    /// </summary>
    public static string[] UserNames = new string[MAXUSER];
    public static int[] UserHiscores = new int[MAXUSER];
    public static int[] UserArcadeScores = new int[MAXUSER];

    // For Language
    public static Int16 Language = (Int16)LanguageID.Chinese;

    /// <summary>
    /// Name of the selected profile; SaveUserData will not write while it is empty.
    /// </summary>
    public static string UserName = string.Empty;
    public static int Gold = 0;

    /// <summary>
    /// Highest level reached; only ever raised by SetUnlockLevel, and it bounds the level scores
    /// summed into HiScore on save.
    /// </summary>
    public static int m_UnlockLevel = 0;
    public static int[] HiScores = new int[MAX_LEVELS];
    public static int[] Star = new int[MAX_LEVELS];

    public static int HiScore = 0;
    public static int ArcadeHiscore = 0;

    /// <summary>
    /// The defaults -11 and -2 are repeated in IniData and as the ReadGameData fallbacks; change
    /// all three together.
    /// </summary>
    public static float LastLevelPosX = -11;
    public static float LastLevelPosY = -2;

    public static bool EnableSound = true;
    public static bool EnableMusic = true;

    public static int AllGuardItemCount = 0;
    /// <summary>
    /// Number of filled ActivGuardItems slots; IniGuardItemToolbar sets it to 2.
    /// </summary>
    public static int ActivGuardItemCount = 1;
    public static int MaxActivItemSlot = 5;

    /// <summary>
    /// Target counts per cup, filled in IniData; CupState holds the progress, and only CupState is
    /// saved.
    /// </summary>
    public static int[] CupMaxCount = new int[MaxCups];
    public static int[] CupState = new int[MaxCups];

    public static int IsContinue = 0;
    public static int LevelNumber = 1;
    public static int LevelLife = 50;
    public static int WaveNumber = 1;
    public static int Score = 0;
    public static int Meat = 0;

    public enum CupID
    {
        Cup1st = 0,
        Cup2nd = 1,
        Cup3rd = 2,
    }

    /// <summary>
    /// Values 0..14 must match KeyID 0..14, because UnlockNewKey casts a KeyID straight to an
    /// ItemMapID and indexes AllGuardItems with it. NULL is the item of a BattleObjectData that
    /// carries none.
    /// </summary>
    public enum ItemMapID
    {
        Melee = 0,
        LongRange = 1,
        BeastMaster = 2,
        Spear = 3,
        Wizard = 4,
        Giant = 5,
        Wolf = 6,
        Frog = 7,
        Fly = 8,
        Stone = 9,
        Bomb = 10,
        Box = 11,
        Trap_Land = 12,
        Trap_Poision = 13,
        TimeStop = 14,
        NULL = 15,
        MEAT = 16,
    }

    /// <summary>
    /// 0..14 mirror ItemMapID and 15..31 mirror ShopItemID plus 15; reordering either range breaks
    /// the casts in UnlockNewKey and the offsets in UnlockShopItem and IsUnlockShopItem.
    /// </summary>
    public enum KeyID
    {
        Melee = 0,
        LongRange = 1,
        BeastMaster = 2,
        Spear = 3,
        Wizard = 4,
        Giant = 5,
        Wolf = 6,
        Frog = 7,
        Fly = 8,
        Stone = 9,
        Bomb = 10,
        Box = 11,
        Trap_Land = 12,
        Trap_Poision = 13,
        TimeStop = 14,
        MeleeWeaponV2 = 15,
        MeleeWeaponV3 = 16,
        ArrowWeaponV2 = 17,
        ArrowWeaponV3 = 18,
        BeastMasterWeaponV2 = 19,
        BeastMasterWeaponV3 = 20,
        SpearWeaponV2 = 21,
        SpearWeaponV3 = 22,
        GaintWeaponV2 = 23,
        GaintWeaponV3 = 24,
        WizardWeaponV2 = 25,
        WolfSkill = 26,
        WaterSkill = 27,
        FlySkill = 28,
        ItemBox1 = 29,
        ItemBox2 = 30,
        ItemBox3 = 31,
        SoldierCamp = 32,
        MonsterCamp = 33,
        Shop = 34,
        Gallery = 35,
        Achievment = 36,
        EditableSoldier = 37,
        BattleLv2 = 38,
        BattleLv3 = 39,
        ArcadeMode1 = 40,
        ArcadeMode2 = 41,
        ArcadeMode3 = 42,
        ArcadeMode4 = 43,
        ArcadeMode5 = 44,
        ArcadeMode6 = 45,
        ArcadeMode7 = 46,
        ArcadeMode8 = 47,
        GoldLv1 = 48,
        GoldLv2 = 49,
        GoldLv3 = 50,
    }

    public enum LanguageID
    {
        Chinese = 0,
        English = 1,
    }

    public enum ShopItemID
    {
        MeleeWeaponV2 = 0,
        MeleeWeaponV3 = 1,
        ArrowWeaponV2 = 2,
        ArrowWeaponV3 = 3,
        BeastMasterWeaponV2 = 4,
        BeastMasterWeaponV3 = 5,
        SpearWeaponV2 = 6,
        SpearWeaponV3 = 7,
        GaintWeaponV2 = 8,
        GaintWeaponV3 = 9,
        WizardWeaponV2 = 10,
        WolfSkill = 11,
        WaterSkill = 12,
        FlySkill = 13,
        ItemBox1 = 14,
        ItemBox2 = 15,
        ItemBox3 = 16,
    }

    /// <summary>
    /// Per-object battle record kept in the ActivBattle arrays; each array is used up to its
    /// matching count, which IniData resets to zero.
    /// </summary>
    public class BattleObjectData
    {
        public int typeid;
        public ItemMapID itemid = ItemMapID.NULL;
        public int level = 1;
        public float m_timer = 0;
        public bool isFreeze = false;
        public float tx, ty, tz;
        public float roty;
        public bool isSleep = false;
        public float sleepTimer = 0;
        public int weakcounter;
    }
    public static BattleObjectData[] ActivBattleButtons;
    public static int ActivButtonCount = 0;

    public static BattleObjectData[] ActivBattleGuards;
    public static int ActivBattleGuardCount = 0;

    public static BattleObjectData[] ActivBattleAttacks;
    public static int ActivBattleAttackCount = 0;

    public static void TraceBattleData()
    {
    }

    #region Communic functions
    /// <summary>
    /// Resets every saved field to first-run defaults and allocates KeyLists, ActivGuardItems,
    /// AllGuardItems and PurchasedShopItems, which are null before this; ReadGameData depends on it
    /// before overlaying saved values.
    /// </summary>
    public static void IniAllData()
    {
        IniData();
        IniKeyList();
        IniGuardItemToolbar();
        IniGuardItemLib();
        IniShopItems();
    }

    /// <summary>
    /// Clears only the in-memory roster and selection; nothing on disk changes and IsInitialized
    /// keeps its value.
    /// </summary>
    public static void IniUserData()
    {
        UserCount = 0;
        UserNames = new string[MAXUSER];
        UserHiscores = new int[MAXUSER];
        UserArcadeScores = new int[MAXUSER];
        UserName = string.Empty;
        HiScore = 0;
        ArcadeHiscore = 0;
    }

    /// <summary>
    /// Resets progress, settings, cups and battle counters in place, keeping the existing array
    /// instances.
    /// </summary>
    public static void IniData()
    {
        Gold = 0;
        m_UnlockLevel = 0;
        LastLevelPosX = -11;
        LastLevelPosY = -2;
        EnableSound = true;
        EnableMusic = true;

        for (int i = 0; i < MAX_LEVELS; ++i)
        {
            HiScores[i] = 0;
            Star[i] = 0;
        }

        CupMaxCount[0] = MAX_LEVELS;
        CupMaxCount[1] = 20;
        CupMaxCount[2] = 96;
        CupMaxCount[3] = 9;
        CupMaxCount[4] = 5;
        CupMaxCount[5] = 2000;
        CupMaxCount[6] = 1000;
        CupMaxCount[7] = 500;
        CupMaxCount[8] = 1000;
        CupMaxCount[9] = 500;
        CupMaxCount[10] = 10000;
        CupMaxCount[11] = 300;
        CupMaxCount[12] = 50;
        CupMaxCount[13] = 40;
        CupMaxCount[14] = 20;
        for (int i = 0; i < MaxCups; ++i)
        {
            CupState[i] = 0;
        }

        IsContinue = 0;
        LevelNumber = 1;
        LevelLife = 50;
        WaveNumber = 1;
        Score = 0;
        Meat = 0;
        ActivButtonCount = 0;
        ActivBattleGuardCount = 0;
        ActivBattleAttackCount = 0;
    }

    public static void IniKeyList()
    {
        KeyLists = new byte[MAX_KEYS];
        for (int i = 0; i < MAX_KEYS; ++i)
        {
            KeyLists[i] = 0;
        }
        // Melee and LongRange start unlocked, matching the two items that IniGuardItemToolbar
        // equips and IniGuardItemLib marks owned.
        KeyLists[(int)KeyID.Melee] = 1;
        KeyLists[(int)KeyID.LongRange] = 1;
    }

    public static void IniGuardItemToolbar()
    {
        ActivGuardItems = new ItemMapID[MAXACTIVIITEMSLOTS];
        ActivGuardItems[0] = ItemMapID.Melee;
        ActivGuardItems[1] = ItemMapID.LongRange;
        ActivGuardItemCount = 2;
        MaxActivItemSlot = 5;
    }

    public static void IniGuardItemLib()
    {
        AllGuardItems = new int[GuardItemCount];
        for (int i = 0; i < 15; ++i)
        {
            AllGuardItems[i] = 0;
        }
        AllGuardItems[(int)ItemMapID.Melee] = 1;
        AllGuardItems[(int)ItemMapID.LongRange] = 1;
        AllGuardItemCount = 2;
    }

    public static void IniShopItems()
    {
        PurchasedShopItems = new byte[MaxShopItems];
        for (int i = 0; i < MaxShopItems; ++i)
        {
            PurchasedShopItems[i] = 0;
        }
    }

    /// <summary>
    /// Keeps the best score per level; levelnumber must be 0..31 or the array access throws.
    /// </summary>
    public static void SetHighscore(int levelnumber, int highscore)
    {
        if (highscore > HiScores[levelnumber])
        {
            HiScores[levelnumber] = highscore;
        }
    }

    /// <summary>
    /// Same rule as SetHighscore: only a higher star count replaces the stored one.
    /// </summary>
    public static void SetStar(int levelnumber, int starcount)
    {
        if (starcount > Star[levelnumber])
        {
            Star[levelnumber] = starcount;
        }
    }

    /// <summary>
    /// Adds count to Gold rather than assigning it, so a negative count spends gold; no floor at
    /// zero is applied.
    /// </summary>
    public static void SetGold(int count)
    {
        GameData.Gold = GameData.Gold + count;
    }

    /// <summary>
    /// The first unlock of a KeyID sets its flag and applies a one-time effect. Guard keys
    /// BeastMaster..TimeStop become owned items and are auto-equipped while a slot is free and
    /// EditableSoldier is locked; arcade and gold keys add gold. With defaults, unlocking Wolf (6)
    /// sets AllGuardItems[6], raises AllGuardItemCount to 3 and puts Wolf in ActivGuardItems[2].
    /// </summary>
    public static void UnlockNewKey(KeyID key)
    {
        // A repeat unlock only re-marks a guard item as owned, without counting it again,
        // equipping it or granting gold.
        if (KeyLists[(int)key] > 0)
        {
            if ((int)key >= (int)KeyID.BeastMaster && (int)key <= (int)KeyID.TimeStop)
            {
                AllGuardItems[(int)key] = 1;
            }
            return;
        }

        KeyLists[(int)key] = 1;

        if ((int)key >= (int)KeyID.BeastMaster && (int)key <= (int)KeyID.TimeStop)
        {
            AllGuardItems[(int)key] = 1;
            AllGuardItemCount++;
            // Once EditableSoldier is unlocked, new items are owned but not placed on the toolbar.
            if (ActivGuardItemCount < MaxActivItemSlot)
            {
                if (!IsUnlockKey(KeyID.EditableSoldier))
                {
                    ActivGuardItems[ActivGuardItemCount] = (ItemMapID)key;
                    ActivGuardItemCount++;
                }
            }
        }
        else if (key == KeyID.ArcadeMode1)
        {
            // Gold by key on first unlock: ArcadeMode1 30, ArcadeMode2 50, ArcadeMode3 80,
            // ArcadeMode4 100, ArcadeMode5 120, GoldLv1 150, GoldLv2 180, GoldLv3 200; any other
            // key only sets its flag.
            GameData.Gold += 30;
        }
        else if (key == KeyID.ArcadeMode2)
        {
            GameData.Gold += 50;
        }
        else if (key == KeyID.ArcadeMode3)
        {
            GameData.Gold += 80;
        }
        else if (key == KeyID.ArcadeMode4)
        {
            GameData.Gold += 100;
        }
        else if (key == KeyID.ArcadeMode5)
        {
            GameData.Gold += 120;
        }
        else if (key == KeyID.GoldLv1)
        {
            GameData.Gold += 150;
        }
        else if (key == KeyID.GoldLv2)
        {
            GameData.Gold += 180;
        }
        else if (key == KeyID.GoldLv3)
        {
            GameData.Gold += 200;
        }
    }

    public static bool IsUnlockKey(KeyID key)
    {
        if (KeyLists[(int)key] > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A lower level number never lowers the stored unlock level.
    /// </summary>
    public static void SetUnlockLevel(int levelnumber)
    {
        if (levelnumber > m_UnlockLevel)
        {
            m_UnlockLevel = levelnumber;
        }
    }

    public static int GetUnlockLevel()
    {
        return m_UnlockLevel;
    }

    /// <summary>
    /// Shop unlocks share KeyLists with KeyID, offset by GuardItemCount; ItemBox3 (16) sets
    /// KeyLists[31], the same flag as KeyID.ItemBox3.
    /// </summary>
    public static void UnlockShopItem(ShopItemID id)
    {
        KeyLists[(int)id + (int)GuardItemCount] = 1;
    }

    public static bool IsUnlockShopItem(ShopItemID id)
    {
        if (KeyLists[(int)id + (int)GuardItemCount] > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the first purchase of each item box adds an action slot, because the check reads the
    /// purchased flag before it is set. Buying ItemBox1 twice takes MaxActivItemSlot from the
    /// default 5 to 6, not 7.
    /// </summary>
    public static void PurchaseShopItem(ShopItemID id)
    {
        if (id == ShopItemID.ItemBox1 && PurchasedShopItems[(int)id] == 0)
        {
            MaxActivItemSlot++;
        }
        else if (id == ShopItemID.ItemBox2 && PurchasedShopItems[(int)id] == 0)
        {
            MaxActivItemSlot++;
        }
        else if (id == ShopItemID.ItemBox3 && PurchasedShopItems[(int)id] == 0)
        {
            MaxActivItemSlot++;
        }
        PurchasedShopItems[(int)id] = 1;
        Debug.Log(id + ":" + IsPurchaseShopItem(id));
    }

    public static bool IsPurchaseShopItem(ShopItemID id)
    {
        if (PurchasedShopItems[(int)id] > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A 16th or later user is ignored without notice. A new profile becomes the selected one and
    /// the roster is saved at once, which needs ReadGameData to have run.
    /// </summary>
    public static void AddNewUser(string username)
    {
        if (UserCount >= MAXUSER) return;

        UserNames[UserCount] = username;
        UserHiscores[UserCount] = 0;
        UserArcadeScores[UserCount] = 0;
        UserCount++;
        UserName = username;
        GameData.SaveUserData();
    }

    /// <summary>
    /// Removes the first profile with exactly that name by shifting later entries down one. An
    /// unknown name leaves the roster unchanged but still re-saves it.
    /// </summary>
    public static void RemovewUser(string username)
    {
        for (int i = 0; i < UserCount; ++i)
        {
            if (UserNames[i].CompareTo(username) == 0)  //Found the player
            {
                for (int p = i; p < (UserCount - 1); ++p)
                {
                    UserNames[p] = UserNames[p + 1];
                    UserHiscores[p] = UserHiscores[p + 1];
                    UserArcadeScores[p] = UserArcadeScores[p + 1];
                }

                UserCount--;
                break;
            }
        }
        GameData.SaveUserData();

        // Cleared after the save, which refuses to write while no user is selected.
        if (UserName.CompareTo(username) == 0)
        {
            UserName = string.Empty;
        }

        string datapath = GetGameDataPath(username);
        if (File.Exists(datapath))
        {
            File.Delete(datapath);
        }
    }

    /// <summary>
    /// Writes the version, the selected name, the user count, then name, hiscore and arcade score
    /// for each user, in that order; a reader must follow the same sequence.
    /// </summary>
    public static bool SaveUserData()
    {
        if (!IsInitialized || UserName.Length <= 0) return false;

        string userdatapath = GetUserDataPath();
        if (File.Exists(userdatapath))
        {
            File.Delete(userdatapath);
        }

        Debug.Log("--- start to save user data to disk ---");

        LocalStream writer = new LocalStream();
        writer.BeginWrite(PasswordChain.LocalCode);
        writer.WriteShort(VERSION);
        Debug.Log("---Version " + VERSION);
        writer.WriteString(UserName);
        Debug.Log("---UserName " + UserName);
        writer.WriteInt(UserCount);
        Debug.Log("---UserCount " + UserCount);
        for (int i = 0; i < UserCount; ++i)
        {
            writer.WriteString(UserNames[i]);
            if (UserNames[i].CompareTo(UserName) == 0)
            {
                // HiScore is the sum of the level scores, recounted on each save.
                HiScore = 0;
                // With unlock level 3 and level scores 100, 200 and 50, HiScore becomes 350;
                // scores at or above the unlock level are not counted.
                for (int j = 0; j < GetUnlockLevel(); ++j)
                {
                    HiScore += HiScores[j];
                }
                writer.WriteInt(HiScore);
                // Only the selected user's values come from the live fields; every other user is
                // written from the roster arrays as stored.
                writer.WriteInt(ArcadeHiscore);
            }
            else
            {
                writer.WriteInt(UserHiscores[i]);
                writer.WriteInt(UserArcadeScores[i]);
            }
        }
        writer.EndWrite();
        Debug.Log("--- End save user data ---");

        return true;
    }

    /// <summary>
    /// Writes everything except the roster to PlayerPrefs under fixed keys that ReadGameData reads
    /// back. The per-index keys are the name plus the index, such as hiscore0..hiscore31.
    /// </summary>
    public static bool SaveGameData()
    {
        if (!IsInitialized) return false;

        Debug.Log("--- start to save game data to disk ---");

        PlayerPrefs.SetInt("gold", Gold);
        Debug.Log("---Gold " + Gold);
        PlayerPrefs.SetInt("unlockLevel", m_UnlockLevel);
        Debug.Log("---Unlock Level " + m_UnlockLevel);
        PlayerPrefs.SetFloat("mx", LastLevelPosX);
        Debug.Log("---LastLevelPosX " + LastLevelPosX);
        PlayerPrefs.SetFloat("my", LastLevelPosY);
        Debug.Log("---LastLevelPosY " + LastLevelPosY);

        PlayerPrefs.SetInt("maxLevels", MAX_LEVELS);
        Debug.Log("---Max Level " + MAX_LEVELS);
        for (int i = 0; i < MAX_LEVELS; ++i)
        {
            PlayerPrefs.SetInt("hiscore" + i.ToString(), HiScores[i]);
        }
        for (int i = 0; i < MAX_LEVELS; ++i)
        {
            PlayerPrefs.SetInt("star" + i.ToString(), Star[i]);
        }

        PlayerPrefs.SetInt("guardcount", AllGuardItemCount);
        Debug.Log("---Own Guard Items" + AllGuardItemCount);
        PlayerPrefs.SetInt("maxItem", MAX_ITEMS);
        Debug.Log("---Max Guard Items " + MAX_ITEMS);
        for (int i = 0; i < MAX_ITEMS; ++i)
        {
            PlayerPrefs.SetInt("item" + i.ToString(), AllGuardItems[i]);
        }

        PlayerPrefs.SetInt("maxActivItemSlot", MaxActivItemSlot);
        Debug.Log("---Max Activ Item Slot " + MaxActivItemSlot);
        PlayerPrefs.SetInt("activItemSlot", ActivGuardItemCount);
        Debug.Log("---Activ Item Slot " + ActivGuardItemCount);
        // Only filled toolbar slots are written; ReadGameData reads the count first and loads that
        // many.
        for (int i = 0; i < ActivGuardItemCount; ++i)
        {
            PlayerPrefs.SetInt("activguarditems" + i.ToString(), (int)ActivGuardItems[i]);
        }

        PlayerPrefs.SetInt("maxKeys", MAX_KEYS);
        Debug.Log("---Key Count " + MAX_KEYS);
        for (int i = 0; i < MAX_KEYS; ++i)
        {
            PlayerPrefs.SetInt("key" + i.ToString(), (int)KeyLists[i]);
        }

        PlayerPrefs.SetInt("maxShopItems", MaxShopItems);
        Debug.Log("---Shop Item Count " + MaxShopItems);
        for (int i = 0; i < MaxShopItems; ++i)
        {
            PlayerPrefs.SetInt("purchased" + i.ToString(), (int)PurchasedShopItems[i]);
        }

        PlayerPrefs.SetInt("MaxCups", MaxCups);
        Debug.Log("---Max Cups " + MaxCups);
        for (int i = 0; i < MaxCups; ++i)
        {
            PlayerPrefs.SetInt("cup" + i.ToString(), CupState[i]);
        }

        Debug.Log("--- End save data ---");

        return true;
    }

    /// <summary>
    /// Resets to defaults first, and each PlayerPrefs read falls back to the value just reset. A
    /// first run with no saved keys therefore ends with zero progress, two owned items, and Melee
    /// and LongRange unlocked.
    /// </summary>
    public static bool ReadGameData()
    {
        bool ret = true;
        Int16 iversion = 0;

        IniAllData();

        // Set before loading, so saving works from here on, even on a first run.
        IsInitialized = true;

        Debug.Log("---Start to load user data---");
        Gold = PlayerPrefs.GetInt("gold", 0);
        Debug.Log("---Gold " + Gold);
        m_UnlockLevel = PlayerPrefs.GetInt("unlockLevel", 0);
        Debug.Log("---Unlock Level " + m_UnlockLevel);
        LastLevelPosX = PlayerPrefs.GetFloat("mx", -11);
        Debug.Log("---LastLevelPosX " + LastLevelPosX);
        LastLevelPosY = PlayerPrefs.GetFloat("my", -2);
        Debug.Log("---LastLevelPosY " + LastLevelPosY);
        for (int i = 0; i < MAX_LEVELS; ++i )
        {
            HiScores[i] = PlayerPrefs.GetInt("hiscore" + i.ToString(), 0);
        }
        for (int i = 0; i < MAX_LEVELS; ++i)
        {
            Star[i] = PlayerPrefs.GetInt("star" + i.ToString(), 0);
        }
        AllGuardItemCount = PlayerPrefs.GetInt("guardcount", AllGuardItemCount);
        Debug.Log("---Own Guard Items" + AllGuardItemCount);
        for (int i = 0; i < MAX_ITEMS; ++i)
        {
            AllGuardItems[i] = PlayerPrefs.GetInt("item" + i.ToString(), AllGuardItems[i]);
        }

        MaxActivItemSlot = PlayerPrefs.GetInt("maxActivItemSlot", MaxActivItemSlot);
        Debug.Log("---Max Activ Item Slot " + MaxActivItemSlot);
        // Must be read before the slot loop, which uses it as its bound.
        ActivGuardItemCount = PlayerPrefs.GetInt("activItemSlot", ActivGuardItemCount);
        Debug.Log("---Activ Item Slot " + ActivGuardItemCount);
        for (int i = 0; i < ActivGuardItemCount; ++i)
        {
            ActivGuardItems[i] = (ItemMapID)PlayerPrefs.GetInt("activguarditems" + i.ToString(), (int)ActivGuardItems[i]);
        }

        for (int i = 0; i < MAX_KEYS; ++i)
        {
            KeyLists[i] = (byte)PlayerPrefs.GetInt("key" + i.ToString(), (int)KeyLists[i]);
        }

        for (int i = 0; i < MaxShopItems; ++i)
        {
            PurchasedShopItems[i] = (byte)PlayerPrefs.GetInt("purchased" + i.ToString(), (int)PurchasedShopItems[i]);
        }

        for (int i = 0; i < MaxCups; ++i)
        {
            CupState[i] = PlayerPrefs.GetInt("cup" + i.ToString(), CupState[i]);
        }
        return ret;
    }

    public static bool nouse()
    {
        bool ret = false;
        return ret;
    }
    #endregion

    #region Utils functions
    public static string GetUserDataPath()
    {
        string ret = string.Empty;
        return ret;
    }

    public static string GetGameDataPath(string username)
    {
        string ret = string.Empty;
        return ret;
    }
    #endregion
}
