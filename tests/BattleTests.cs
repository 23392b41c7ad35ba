using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Play;
using Key = GameData.KeyID;

/// <summary>
/// A battle level (SP_n) played through the host: start, waves, placing units, pets and items, the
/// guard menu, kills, the system buttons, forced play, and the ends of a level.
/// </summary>
public class BattleTests
{
    // ---------------------------------------------------------------- arrangement and screen reading

    const int ForcePlayLevel = 8, NightLevel = 17, Road = 4;

    /// <summary>A fresh game whose logo has read the save; the given keys are unlocked (as earlier
    /// wins would), then level n is loaded as the world map does. Stops at READY.</summary>
    static Play Level(int n, params Key[] keys)
    {
        Play p = new Play();
        p.Do("wait 1");
        // Item keys need the three extra toolbar slots of the shop.
        if (keys.Length > 3)
            for (var b = GameData.ShopItemID.ItemBox1; b <= GameData.ShopItemID.ItemBox3; ++b) GameData.PurchaseShopItem(b);
        foreach (Key k in keys) GameData.UnlockNewKey(k);
        GameManager.LevelNum = n;
        Application.LoadLevel("SP_" + n);
        p.Do("wait 0.1");
        return p;
    }

    /// <summary>Level n, past the ready-go, in MAIN.</summary>
    static Play InMain(int n, params Key[] keys)
    {
        Play p = Level(n, keys);
        p.Do("wait 1.6");
        return p;
    }

    /// <summary>How many objects with this name are on the screen.</summary>
    static int Count(string s, string name) => Regex.Matches(s, "^object " + Regex.Escape(name) + " ", RegexOptions.Multiline).Count;

    /// <summary>Screen point of the i-th object with this name, in creation order.</summary>
    static string Obj(string s, string name, int i = 0) => At(s, "object " + name + " ", i);

    /// <summary>The texture a GUITexture object shows now ("" when not drawn).</summary>
    static string TexOf(string s, string name) =>
        Regex.Match(s, "^guitexture " + Regex.Escape(name) + @" tex=(\S+) \[", RegexOptions.Multiline).Groups[1].Value;

    /// <summary>The HUD counters along the top: score, wave, life and meat, read from the digit
    /// sprites (num0-9, num10 '-', num11 '/').</summary>
    static string[] Hud(string s)
    {
        string[] r = { "", "", "", "" };
        int[] from = { 80, 330, 600, 780 };
        foreach (var d in Regex.Matches(s, @"^guitexture .+? tex=num(\d+) \[(-?\d+),(-?\d+),", RegexOptions.Multiline)
                     .Where(m => int.Parse(m.Groups[3].Value) < 40)
                     .Select(m => (x: int.Parse(m.Groups[2].Value), c: "0123456789-/"[int.Parse(m.Groups[1].Value)]))
                     .OrderBy(d => d.x))
            r[Array.FindLastIndex(from, f => d.x >= f)] += d.c;
        return r;
    }

    /// <summary>The number a result window shows beside a caption.</summary>
    static int LabelAfter(string s, string caption) =>
        int.Parse(Regex.Match(s, "label \"" + caption + "\" \\[[^\\]]*\\]\nlabel \"(-?\\d+)\"").Groups[1].Value);

    static int Score(string s) => int.Parse(Hud(s)[0]);
    static int Life(string s) => int.Parse(Hud(s)[2]);
    static int Meat(string s) => int.Parse(Hud(s)[3]);

    /// <summary>Clicks toolbar button of this unit, then the given screen point.</summary>
    static string Place(Play p, string unit, string at)
    {
        p.Click("unit_" + unit + "(Clone)");
        return p.Do("click " + at);
    }

    /// <summary>Runs until the screen satisfies the condition (at most the given seconds).</summary>
    static string Until(Play p, Func<string, bool> ok, float seconds, float step = 0.2f)
    {
        string s = p.Screen;
        for (float t = 0; t < seconds && !ok(s); t += step) s = p.Do("wait " + step);
        Assert.True(ok(s), "condition not met in " + seconds + " s\n" + s);
        return s;
    }

    // Guard tiles (by marker order): 0 (2,3) 1 (2,5) 2 (3,3) 3 (3,5) 4 (4,3) 5 (4,5) 6 (8,3) 7 (8,5) 8 (9,3) 9 (9,5).
    static string GuardTile(string s, int i) => Obj(s, "guard_mark(Clone)", i);
    // Road and water tiles: 0-5 road (0..5,4), 6-10 water column x=6, 11-16 road (7..11,4).
    static string RoadTile(string s, int i) => Obj(s, "attack_mark(Clone)", i);

    // ---------------------------------------------------------------- jobs

    [Fact]
    public void LevelStartsWithReadyThenMainAndShowsTheHud()
    {
        Play p = Level(1);
        string ready = p.Do("wait 0.4");
        Assert.StartsWith("scene SP_1", ready);
        Assert.Contains("tex=readygo", ready);
        Assert.Equal(new[] { "", "", "", "" }, Hud(ready));

        string main = p.Do("wait 1.4");
        Assert.Equal(new[] { "0", "1/2", "20", "200" }, Hud(main));
        Assert.Contains("label \"Hiscore 0\"", main);
        Assert.Contains("label \"1\" [486,743,200,25]", main);   // the level number, bottom centre
        Assert.Contains("tex=unit_Melee_normal", main);
        Assert.Contains("tex=btn_pause_normal", main);
    }

    [Fact]
    public void EnemiesWalkTheRoadHitTheHomeAndTheNextWaveWaits()
    {
        Play p = InMain(1);
        string s = Until(p, x => Count(x, "enemy_basic1(Clone)") > 0, 4);
        int x0 = int.Parse(Obj(s, "enemy_basic1(Clone)").Split(' ')[0]);
        s = p.Do("wait 1");
        Assert.NotEqual(x0, int.Parse(Obj(s, "enemy_basic1(Clone)").Split(' ')[0]));

        s = Until(p, x => Life(x) < 20, 12);
        Assert.True(Score(s) < 0);
        s = Until(p, x => p.Log.Contains("Sound: tower_shoot") && Count(x, "tower_ball(Clone)") > 0, 3, 0.02f);
        // The wave timer (4 s) has long run out, but wave 2 waits for wave 1 to be cleared.
        Assert.Equal("1/2", Hud(s)[1]);
        s = Until(p, x => Count(x, "enemy_basic1(Clone)") == 0, 15);
        Assert.Equal("1/2", Hud(p.Do("wait 3"))[1]);
        Assert.Equal("2/2", Hud(p.Do("wait 1.5"))[1]);
    }

    [Fact]
    public void EnemiesWalkAroundABlockedTileAndWaitWhenNoWayIsOpen()
    {
        Play p = InMain(1);
        // A rock on the road, as a level's blocked GridNode would be.
        GWUtility.Instance.m_map.SetBlock(3.5f, Road + 0.5f, 1, 0, 0);
        Until(p, x => Count(x, "enemy_basic1(Clone)") > 0, 4);
        Transform enemy = GameObject.Find("enemy_basic1(Clone)").transform;
        bool passed = false;
        for (int i = 0; i < 200 && !passed; ++i)
        {
            p.Do("wait 0.05");
            Assert.False((int)enemy.position.x == 3 && (int)enemy.position.z == Road, "walked onto the rock");
            passed = enemy.position.x > 4.5f;
        }
        Assert.True(passed);
        // A wall across the whole map before the home: the enemy stops and the home is not hit.
        for (int z = 0; z < 12; ++z) GWUtility.Instance.m_map.SetBlock(7.5f, z + 0.5f, 1, 0, 0);
        p.Do("wait 2");
        Vector3 at = enemy.position;
        string s = p.Do("wait 4");
        Assert.True(Vector3.Distance(at, enemy.position) < 0.01f);
        Assert.True(enemy.position.x < 7);
        Assert.Equal(20, Life(s));
    }

    [Fact]
    public void PlacingAGuardPaysItsMeatAndStartsTheCooldown()
    {
        Play p = InMain(1);
        string s = Place(p, "Melee", GuardTile(p.Screen, 6));
        Assert.Equal(1, Count(s, "melee(Clone)"));
        Assert.Equal(150, Meat(s));
        Assert.Equal("unit_Melee_disable", TexOf(s, "unit_Melee(Clone)"));

        // A taken tile places nothing and costs nothing.
        s = Place(p, "LongRange", GuardTile(s, 6));
        Assert.Equal(0, Count(s, "archer(Clone)"));
        Assert.Equal(150, Meat(s));
        s = Place(p, "LongRange", GuardTile(s, 7));
        Assert.Equal(1, Count(s, "archer(Clone)"));
        Assert.Equal(90, Meat(s));

        s = p.Do("wait 5");
        Assert.Equal("unit_Melee_normal", TexOf(s, "unit_Melee(Clone)"));
        s = Place(p, "Melee", GuardTile(s, 8));
        Assert.Equal(2, Count(s, "melee(Clone)"));
        Assert.Equal(40, Meat(s));
        // Too little meat: the button is disabled and the click places nothing.
        Assert.Equal("unit_Melee_disable", TexOf(p.Do("wait 0.1"), "unit_Melee(Clone)"));
        s = Place(p, "Melee", GuardTile(s, 9));
        Assert.Equal(2, Count(s, "melee(Clone)"));
        Assert.Equal(40, Meat(s));
    }

    [Fact]
    public void APetIsPlacedOnlyNextToABeastMaster()
    {
        Play p = InMain(1, Key.BeastMaster, Key.Wolf);
        string s = Place(p, "BeastMaster", GuardTile(p.Screen, 3));
        Assert.Equal(1, Count(s, "beastmaster(Clone)"));
        s = Place(p, "Wolf", GuardTile(s, 9));
        Assert.Equal(0, Count(s, "wolf(Clone)"));
        Assert.Equal(120, Meat(s));
        s = Place(p, "Wolf", GuardTile(s, 5));
        Assert.Equal(1, Count(s, "wolf(Clone)"));
        Assert.Equal(90, Meat(s));
    }

    [Fact]
    public void ItemsArePaidWithMeatAndActOnTheirTiles()
    {
        Play p = InMain(1, Key.Stone, Key.Bomb, Key.Box, Key.Trap_Land, Key.Trap_Poision, Key.TimeStop);
        PlayerController.Inst.SetMeat(500);

        // The box turns the water tile into land.
        string s = Place(p, "Box", Obj(p.Do("wait 0.02"), "Water"));
        Assert.Equal(480, Meat(s));
        p.Do("wait 0.1");
        Assert.Equal(GWUtility.MapData.FieldTypeID.CanNotStand, GWUtility.Instance.GetData(6.5f, 4.5f).fieldtype);

        // The time stop freezes the first enemy that walks into it.
        s = Place(p, "TimeStop", RoadTile(s, 4));
        Assert.Equal(380, Meat(s));
        s = Until(p, x => Count(x, "timestop(Clone)") == 0, 8, 0.02f);
        string at = Obj(s, "enemy_basic1(Clone)");
        s = p.Do("wait 1");
        Assert.Equal(at, Obj(s, "enemy_basic1(Clone)"));

        // A bomb dropped by it explodes and kills it and the one frozen behind it; an item's kill
        // pays 1.2 times.
        s = Place(p, "Bomb", at);
        Assert.Equal(320, Meat(s));
        s = Until(p, x => x.Contains("textmesh hint(Clone) \"+12\""), 3, 0.1f);
        Assert.Equal(0, Count(s, "enemy_basic1(Clone)"));
        Assert.Equal(344, Meat(s));

        // Cage, stone and poison each cost their price. Poison dropped before the next carrier
        // poisons it (20% of its life each 1.5 s); the cage it walks into hurts it by 3 and is used up.
        foreach (var (item, tile, cost) in new[] { ("Trap_Land", 13, 40), ("Stone", 2, 20), ("Trap_Poision", 4, 80) })
        {
            if (item == "Trap_Poision") s = Until(p, x => Count(x, "enemy_basic2(Clone)") > 0, 10, 0.1f);
            int meat = Meat(s);
            s = Place(p, item, RoadTile(s, tile));
            Assert.Equal(meat - cost, Meat(s));
        }
        s = Until(p, x => Count(x, "cage(Clone)") == 0, 10, 0.1f);
        ActionBase carrier = GameObject.Find("enemy_basic2(Clone)").GetComponent<ActionBase>();
        Assert.True(carrier.m_Poision.m_isPoision);
        Assert.Equal(7 - 1.4f - 3, carrier.m_Life, 3);
    }

    [Fact]
    public void ASelectedGuardCanBeUpgradedAndSold()
    {
        Play p = InMain(1, Key.BattleLv2);
        string s = Place(p, "Melee", GuardTile(p.Screen, 6));
        s = p.Do("click " + Obj(s, "melee(Clone)"), "wait 0.3");
        Assert.Equal("btn_sale_normal", TexOf(s, "btn_sale(Clone)"));
        Assert.Equal("btn_upgrade_normal", TexOf(s, "btn_upgrade(Clone)"));

        s = p.Click("btn_upgrade(Clone)");
        Assert.Equal(120, Meat(s));
        GuardMelee g = GameObject.Find("melee(Clone)").GetComponent<GuardMelee>();
        Assert.Equal(2, g.m_Lv);
        Assert.Equal(13.2f, g.m_MaxLife, 3);
        Assert.Equal(2.2f, g.m_Power, 3);
        // Level 2 is the top while BattleLv3 is locked.
        s = p.Do("wait 0.2", "click " + Obj(s, "melee(Clone)"), "wait 0.3");
        Assert.Equal("btn_upgrade_disable", TexOf(s, "btn_upgrade(Clone)"));

        // Sold in wave 1 of 2, it gives back half of (50 + 30).
        s = Until(p, x => Count(x, "enemy_basic1(Clone)") > 0, 4);
        s = p.Click("btn_sale(Clone)", "wait 0.1");
        Assert.Equal(0, Count(s, "melee(Clone)"));
        Assert.Equal(160, Meat(s));
    }

    [Fact]
    public void KillsPayMeatAndScoreAndADroppedItemIsCollectedByAClick()
    {
        Play p = InMain(1);
        string s = Place(p, "Melee", GuardTile(p.Screen, 6));
        s = p.Do("wait 5.1");
        s = Place(p, "Melee", GuardTile(s, 7));
        int meat = Meat(s), score = Score(s);
        s = Until(p, x => x.Contains("textmesh hint(Clone) \"+10\""), 15, 0.1f);
        Assert.Equal(meat + 10, Meat(s));
        Assert.Equal(score + 10, Score(s));

        // The meat carrier of wave 2 drops its meat where it dies.
        s = Until(p, x => Count(x, "meat_item(Clone)") > 0, 25, 0.1f);
        meat = Meat(s);
        s = p.Do("click " + Obj(s, "meat_item(Clone)"));
        Assert.Equal(0, Count(s, "meat_item(Clone)"));
        Assert.Equal(meat + 20, Meat(s));
        Assert.Contains("textmesh hint(Clone) \"+20\"", s);
    }

    static readonly string[] Forced = { "Melee", "LongRange", "BeastMaster", "MEAT" };

    static string[] ActiveSlots(string s) => Forced.Where(u => TexOf(s, "unit_" + u + "(Clone)") is string t && t != "" && !t.EndsWith("_disable")).ToArray();

    [Fact]
    public void TheForcedPlayLevelGrantsOneFreeSlotAtATimeAndTheMeatButtonAddsTwenty()
    {
        Play p = InMain(ForcePlayLevel);
        Assert.Empty(ActiveSlots(p.Screen));
        // With the fixed seed the small game grants the meat, a swordsman, an archer and the meat again.
        // A guard is placed free; the meat button adds twenty.
        string s = p.Screen;
        int tile = 0;
        foreach (string unit in new[] { "MEAT", "Melee", "LongRange", "MEAT" })
        {
            s = Until(p, x => ActiveSlots(x).Length > 0, 15, 0.1f);
            Assert.Equal(new[] { unit }, ActiveSlots(s));
            int meat = Meat(s);
            s = unit == "MEAT" ? p.Click("unit_MEAT(Clone)") : Place(p, unit, GuardTile(s, tile++));
            Assert.Equal(unit == "MEAT" ? meat + 20 : meat, Meat(s));
            Assert.Equal("unit_" + unit + "_disable", TexOf(s, "unit_" + unit + "(Clone)"));
            Assert.Empty(ActiveSlots(s));
        }
        Assert.Equal(1, Count(s, "melee(Clone)"));
        Assert.Equal(1, Count(s, "archer(Clone)"));
    }

    /// <summary>Replay reloads level n; the window's other buttons go to the world map and the menu.
    /// The window is up for the first button; for each other one the level is loaded again (unless
    /// replay has just done so) and open brings the window up.</summary>
    static void LeaveByEachButton(Play p, int n, Action open)
    {
        foreach (var (button, scene) in new[] { ("replay", "SP_" + n), ("ButHelp", "WorldMap"), ("return", "MainMenu") })
        {
            if (button != "replay")
            {
                if (!p.Screen.StartsWith("scene SP_" + n + " ")) Application.LoadLevel("SP_" + n);
                p.Do("wait 1.7");
                open();
            }
            int log = p.Log.Length;
            Assert.StartsWith("scene " + scene, p.Click("style=" + button, "wait 1"));
            Assert.Contains("Loaded scene " + scene, p.Log.Substring(log));
        }
    }

    [Fact]
    public void PauseSpeedAndCameraButtonsWork()
    {
        Play p = InMain(1);
        string s = p.Click("btn_pause(Clone)", "wait 0.5");
        Assert.True(GameManager.IsState(GameManager.PAUSE.Instance));
        Assert.Contains("texture pause_window", s);
        p.Click("toggle \"Sound\"");
        s = p.Click("toggle \"Music\"");
        Assert.False(GameData.EnableSound);
        Assert.False(GameData.EnableMusic);
        Assert.Contains("toggle \"Sound\" off", s);
        s = p.Click("style=CloseBut", "wait 0.1");
        Assert.True(GameManager.IsState(GameManager.MAIN.Instance));
        Assert.DoesNotContain("pause_window", s);

        s = p.Click("btn_speed(Clone)");
        Assert.Equal(2f, Time.timeScale);
        Assert.Contains("tex=icon_x2", s);
        s = p.Click("btn_speed(Clone)");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("tex=icon_x2", s);

        string ground = Obj(s, "Ground");
        s = p.Click("btn_camera(Clone)", "wait 0.5");
        Assert.Equal(45f, Camera.main.fieldOfView);
        Assert.NotEqual(ground, Obj(s, "Ground"));
        ground = Obj(s, "Ground");
        s = p.Do("drag 400 300 300 250");
        Assert.NotEqual(ground, Obj(s, "Ground"));

        p.Click("btn_pause(Clone)", "wait 0.5");
        LeaveByEachButton(p, 1, () => p.Click("btn_pause(Clone)", "wait 0.5"));
    }

    [Fact]
    public void AtLifeZeroTheGameOverWindowPaysAndSavesShells()
    {
        Play p = InMain(32);
        int gold = GameData.Gold;
        string s = Until(p, x => x.Contains("tex=gameover_text"), 60, 0.5f);
        Assert.True(GameManager.IsState(GameManager.GAMEOVER.Instance));
        s = p.Do("wait 3.2");
        Assert.Contains("texture gameover_window", s);
        int score = LabelAfter(s, "Score");
        Assert.Equal(gold + score / 50, GameData.Gold);
        Assert.Equal(GameData.Gold, PlayerPrefs.GetInt("gold"));
        s = p.Do("wait 3");
        Assert.Equal(GameData.Gold, LabelAfter(s, "Shell"));

        // Each button after another loss, brought on at once.
        LeaveByEachButton(p, 32, () => { PlayerController.Inst.SetDamage(20); p.Do("wait 6.5"); });
    }

    [Fact]
    public void WinningTurnsMeatIntoScoreShowsTheBonusAndTheFinishWindowAndSaves()
    {
        Play p = InMain(1);
        string s = Place(p, "Melee", GuardTile(p.Screen, 6));
        s = p.Do("wait 5.1");
        s = Place(p, "Melee", GuardTile(s, 7));
        s = Until(p, x => x.Contains("tex=levelfinish_text"), 60, 0.5f);
        int meat = Meat(s), score = Score(s);
        Assert.True(meat > 0);
        s = Until(p, x => x.Contains("tex=btn_treasure"), 10, 0.1f);
        s = p.Do("wait 0.5");
        s = p.Click("btn_treasure(Clone)", "wait 0.2");
        Assert.Contains("texture bonus_window", s);
        s = p.Do("wait 1");
        s = p.Click("style=butbonus", "wait 3.5");
        Assert.Contains("texture levelfinish_window", s);
        Assert.Contains("label \"Tamer\"", s);
        Assert.Contains("texture star ", s);

        int final = GameData.HiScores[0];
        Assert.Equal(score + 3 * meat, final);
        Assert.True(GameData.IsUnlockKey(Key.BeastMaster));
        Assert.Equal(1, GameData.GetUnlockLevel());
        Assert.True(GameData.Star[0] >= 1);
        Assert.Equal(final / 50, GameData.Gold);
        Assert.Equal(4, GameData.CupState[10]);
        Assert.True(GameData.CupState[5] > 0);
        Assert.Equal(1, PlayerPrefs.GetInt("key" + (int)Key.BeastMaster));
        Assert.Contains("ExternalCall: kongregate.stats.submit(Level1 Score," + final + ")", p.Log);
        Assert.Equal(GameData.Gold, LabelAfter(p.Do("wait 5"), "Shell"));

        s = p.Click("style=butnext", "wait 1");
        Assert.Equal(2, GameManager.LevelNum);
        Assert.StartsWith("scene WorldMap", s);
    }

    // ---------------------------------------------------------------- rules the jobs rest on

    [Fact]
    public void TheShellCounterShowsWhatIsPaidForAnExactMultipleOfFifty()
    {
        Play p = InMain(1);
        int gold = GameData.Gold;
        // Losing the 20 life costs 100 points, leaving 100.
        PlayerController.Inst.UpdateScore(200);
        PlayerController.Inst.SetDamage(20);
        string s = p.Do("wait 8");
        Assert.Equal(gold + 2, GameData.Gold);
        Assert.Equal(gold + 2, LabelAfter(s, "Shell"));
    }

    [Fact]
    public void AWaveEntryWithNoEnemyPrefabIsSkippedAndTheWaveEnds()
    {
        Play p = Level(1);
        EnemySpawner.EnemyWave w = GameObject.Find("EnemySpawner").GetComponent<EnemySpawner>().m_SpawnEnemies[0];
        w.enemy2 = EnemySpawner.SPAWN_ENEMY.FrogKing;   // the level has no prefab of that type
        w.Ini();
        Until(p, x => Hud(x)[1] == "2/2", 30, 0.5f);
    }

    [Fact]
    public void CountersFollowTheirValues()
    {
        Play p = InMain(1);
        PlayerController.Inst.UpdateScore(-5);
        Assert.Equal(-5, Score(p.Do("wait 0.02")));
        // Back to the number it had before: the label follows.
        PlayerController.Inst.UpdateScore(5);
        Assert.Equal(0, Score(p.Do("wait 0.02")));

        // At the finish every last meat turns into 3 points, the single last one too.
        PlayerController.Inst.SetMeat(7);
        GameManager.SetState(GameManager.FINISH.Instance);
        string s = p.Do("wait 0.5");
        Assert.Equal(0, Meat(s));
        Assert.Equal(21, Score(s));
    }

    [Fact]
    public void ABatsSpitHurtsAFlyerTheBeastMasterCannotReach()
    {
        // Its shot leaves its own body (a shot touching any guard is used up).
        Play p = InMain(4, Key.BeastMaster, Key.Fly);
        string s = Place(p, "BeastMaster", GuardTile(p.Screen, 3));
        s = Place(p, "Fly", GuardTile(s, 5));
        Assert.Equal(1, Count(s, "bat(Clone)"));
        Until(p, x => Count(x, "enemy_fly1(Clone)") > 0, 40, 0.5f);
        ActionBase fly = GameObject.Find("enemy_fly1(Clone)").GetComponent<ActionBase>();
        Until(p, x => fly.m_Life < fly.m_MaxLife, 5, 0.1f);
        Assert.True(fly.transform.position.x < 5);
    }

    [Fact]
    public void AKillInTheNightLevelPaysHalf()
    {
        Play p = InMain(NightLevel);
        string s = Place(p, "Melee", GuardTile(p.Screen, 6));
        s = p.Do("wait 5.1");
        s = Place(p, "Melee", GuardTile(s, 7));
        Until(p, x => x.Contains("textmesh hint(Clone) \"+5\""), 20, 0.1f);
        Assert.DoesNotContain("\"+10\"", p.Screen);
    }
}
