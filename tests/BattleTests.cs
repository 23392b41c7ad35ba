using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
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
    static Play Main(int n, params Key[] keys)
    {
        Play p = Level(n, keys);
        p.Do("wait 1.6");
        return p;
    }

    static readonly Regex ObjRx = new Regex(@"^object (\S+) tag=\S+ layer=\d+ at (-?\d+),(-?\d+)$", RegexOptions.Multiline);
    static readonly Regex TexRx = new Regex(@"^guitexture (.+?) tex=(\S+) \[(-?\d+),(-?\d+),(-?\d+),(-?\d+)\]$", RegexOptions.Multiline);
    static readonly Regex BtnRx = new Regex(@"^(?:button|toggle) ""([^""]*)"" (?:style=(\S+) |on |off )\[(-?\d+),(-?\d+),(-?\d+),(-?\d+)\]", RegexOptions.Multiline);

    /// <summary>Screen points of the objects with this name, in creation order.</summary>
    static List<string> Objs(string s, string name) =>
        ObjRx.Matches(s).Where(m => m.Groups[1].Value == name).Select(m => m.Groups[2].Value + " " + m.Groups[3].Value).ToList();

    static string Obj(string s, string name, int i = 0) => Objs(s, name)[i];

    /// <summary>The texture a GUITexture object shows now ("" when not drawn).</summary>
    static string TexOf(string s, string name) =>
        TexRx.Matches(s).Where(m => m.Groups[1].Value == name).Select(m => m.Groups[2].Value).FirstOrDefault() ?? "";

    /// <summary>Centre of a drawn GUITexture object.</summary>
    static string TexAt(string s, string name)
    {
        Match m = TexRx.Matches(s).First(x => x.Groups[1].Value == name);
        return Centre(m.Groups, 3);
    }

    /// <summary>Centre of an IMGUI button (by style) or toggle (by text).</summary>
    static string Btn(string s, string styleOrText)
    {
        Match m = BtnRx.Matches(s).First(x => x.Groups[2].Value == styleOrText || x.Groups[1].Value == styleOrText);
        return Centre(m.Groups, 3);
    }

    static string Centre(GroupCollection g, int i) =>
        (int.Parse(g[i].Value) + int.Parse(g[i + 2].Value) / 2) + " " + (int.Parse(g[i + 1].Value) + int.Parse(g[i + 3].Value) / 2);

    /// <summary>The HUD counters along the top: score, wave, life and meat, read from the digit
    /// sprites (num0-9, num10 '-', num11 '/').</summary>
    static string[] Hud(string s)
    {
        string[] r = { "", "", "", "" };
        int[] from = { 80, 330, 600, 780 };
        foreach (var d in TexRx.Matches(s).Where(m => m.Groups[2].Value.StartsWith("num") && int.Parse(m.Groups[4].Value) < 40)
                     .Select(m => (x: int.Parse(m.Groups[3].Value), c: "0123456789-/"[int.Parse(m.Groups[2].Value.Substring(3))]))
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
        p.Do("click " + TexAt(p.Screen, "unit_" + unit + "(Clone)"));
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
        Assert.Contains("label \"1\"", main);
        Assert.Contains("tex=unit_Melee_normal", main);
        Assert.Contains("tex=btn_pause_normal", main);
    }

    [Fact]
    public void EnemiesWalkTheRoadHitTheHomeAndTheNextWaveWaits()
    {
        Play p = Main(1);
        string s = Until(p, x => Objs(x, "enemy_basic1(Clone)").Count > 0, 4);
        int x0 = int.Parse(Obj(s, "enemy_basic1(Clone)").Split(' ')[0]);
        s = p.Do("wait 1");
        Assert.NotEqual(x0, int.Parse(Obj(s, "enemy_basic1(Clone)").Split(' ')[0]));

        s = Until(p, x => Life(x) < 20, 12);
        Assert.True(Score(s) < 0);
        s = Until(p, x => p.Log.Contains("Sound: tower_shoot") && Objs(x, "tower_ball(Clone)").Count > 0, 3, 0.02f);
        // The wave timer (4 s) has long run out, but wave 2 waits for wave 1 to be cleared.
        Assert.Equal("1/2", Hud(s)[1]);
        s = Until(p, x => Objs(x, "enemy_basic1(Clone)").Count == 0, 15);
        Assert.Equal("1/2", Hud(p.Do("wait 3"))[1]);
        Assert.Equal("2/2", Hud(p.Do("wait 1.5"))[1]);
    }

    [Fact]
    public void EnemiesWalkAroundABlockedTileAndWaitWhenNoWayIsOpen()
    {
        Play p = Main(1);
        // A rock on the road, as a level's blocked GridNode would be.
        GWUtility.Instance.m_map.SetBlock(3.5f, Road + 0.5f, 1, 0, 0);
        Until(p, x => Objs(x, "enemy_basic1(Clone)").Count > 0, 4);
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
        Play p = Main(1);
        string s = Place(p, "Melee", GuardTile(p.Screen, 6));
        Assert.Single(Objs(s, "melee(Clone)"));
        Assert.Equal(150, Meat(s));
        Assert.Equal("unit_Melee_disable", TexOf(s, "unit_Melee(Clone)"));

        // A taken tile places nothing and costs nothing.
        s = Place(p, "LongRange", GuardTile(s, 6));
        Assert.Empty(Objs(s, "archer(Clone)"));
        Assert.Equal(150, Meat(s));
        s = Place(p, "LongRange", GuardTile(s, 7));
        Assert.Single(Objs(s, "archer(Clone)"));
        Assert.Equal(90, Meat(s));

        s = p.Do("wait 5");
        Assert.Equal("unit_Melee_normal", TexOf(s, "unit_Melee(Clone)"));
        s = Place(p, "Melee", GuardTile(s, 8));
        Assert.Equal(2, Objs(s, "melee(Clone)").Count);
        Assert.Equal(40, Meat(s));
        // Too little meat: the button is disabled and the click places nothing.
        Assert.Equal("unit_Melee_disable", TexOf(p.Do("wait 0.1"), "unit_Melee(Clone)"));
        s = Place(p, "Melee", GuardTile(s, 9));
        Assert.Equal(2, Objs(s, "melee(Clone)").Count);
        Assert.Equal(40, Meat(s));
    }

    [Fact]
    public void APetIsPlacedOnlyNextToABeastMaster()
    {
        Play p = Main(1, Key.BeastMaster, Key.Wolf);
        string s = Place(p, "BeastMaster", GuardTile(p.Screen, 3));
        Assert.Single(Objs(s, "beastmaster(Clone)"));
        s = Place(p, "Wolf", GuardTile(s, 9));
        Assert.Empty(Objs(s, "wolf(Clone)"));
        Assert.Equal(120, Meat(s));
        s = Place(p, "Wolf", GuardTile(s, 5));
        Assert.Single(Objs(s, "wolf(Clone)"));
        Assert.Equal(90, Meat(s));
    }

    [Fact]
    public void ItemsArePaidWithMeatAndActOnTheirTiles()
    {
        Play p = Main(1, Key.Stone, Key.Bomb, Key.Box, Key.Trap_Land, Key.Trap_Poision, Key.TimeStop);
        PlayerController.Inst.SetMeat(500);

        // The box turns the water tile into land.
        string s = Place(p, "Box", Obj(p.Do("wait 0.02"), "Water"));
        Assert.Equal(480, Meat(s));
        p.Do("wait 0.1");
        Assert.Equal(GWUtility.MapData.FieldTypeID.CanNotStand, GWUtility.Instance.GetData(6.5f, 4.5f).fieldtype);

        // The time stop freezes the first enemy that walks into it.
        s = Place(p, "TimeStop", RoadTile(s, 4));
        Assert.Equal(380, Meat(s));
        s = Until(p, x => Objs(x, "timestop(Clone)").Count == 0, 8, 0.02f);
        string at = Obj(s, "enemy_basic1(Clone)");
        s = p.Do("wait 1");
        Assert.Equal(at, Obj(s, "enemy_basic1(Clone)"));

        // A bomb dropped by it explodes and kills it and the one frozen behind it; an item's kill
        // pays 1.2 times.
        s = Place(p, "Bomb", at);
        Assert.Equal(320, Meat(s));
        s = Until(p, x => x.Contains("textmesh hint(Clone) \"+12\""), 3, 0.1f);
        Assert.Empty(Objs(s, "enemy_basic1(Clone)"));
        Assert.Equal(344, Meat(s));

        // Cage, stone and poison each cost their price. Poison dropped before the next carrier
        // poisons it (20% of its life each 1.5 s); the cage it walks into hurts it by 3 and is used up.
        foreach (var (item, tile, cost) in new[] { ("Trap_Land", 13, 40), ("Stone", 2, 20), ("Trap_Poision", 4, 80) })
        {
            if (item == "Trap_Poision") s = Until(p, x => Objs(x, "enemy_basic2(Clone)").Count > 0, 10, 0.1f);
            int meat = Meat(s);
            s = Place(p, item, RoadTile(s, tile));
            Assert.Equal(meat - cost, Meat(s));
        }
        s = Until(p, x => Objs(x, "cage(Clone)").Count == 0, 10, 0.1f);
        ActionBase carrier = GameObject.Find("enemy_basic2(Clone)").GetComponent<ActionBase>();
        Assert.True(carrier.m_Poision.m_isPoision);
        Assert.Equal(7 - 1.4f - 3, carrier.m_Life, 3);
    }

    [Fact]
    public void ASelectedGuardCanBeUpgradedAndSold()
    {
        Play p = Main(1, Key.BattleLv2);
        string s = Place(p, "Melee", GuardTile(p.Screen, 6));
        s = p.Do("click " + Obj(s, "melee(Clone)"), "wait 0.3");
        Assert.Equal("btn_sale_normal", TexOf(s, "btn_sale(Clone)"));
        Assert.Equal("btn_upgrade_normal", TexOf(s, "btn_upgrade(Clone)"));

        s = p.Do("click " + TexAt(s, "btn_upgrade(Clone)"));
        Assert.Equal(120, Meat(s));
        GuardMelee g = GameObject.Find("melee(Clone)").GetComponent<GuardMelee>();
        Assert.Equal(2, g.m_Lv);
        Assert.Equal(13.2f, g.m_MaxLife, 3);
        Assert.Equal(2.2f, g.m_Power, 3);
        // Level 2 is the top while BattleLv3 is locked.
        s = p.Do("wait 0.2", "click " + Obj(s, "melee(Clone)"), "wait 0.3");
        Assert.Equal("btn_upgrade_disable", TexOf(s, "btn_upgrade(Clone)"));

        // Sold in wave 1 of 2, it gives back half of (50 + 30).
        s = Until(p, x => Objs(x, "enemy_basic1(Clone)").Count > 0, 4);
        s = p.Do("click " + TexAt(s, "btn_sale(Clone)"), "wait 0.1");
        Assert.Empty(Objs(s, "melee(Clone)"));
        Assert.Equal(160, Meat(s));
    }

    [Fact]
    public void KillsPayMeatAndScoreAndADroppedItemIsCollectedByAClick()
    {
        Play p = Main(1);
        string s = Place(p, "Melee", GuardTile(p.Screen, 6));
        s = p.Do("wait 5.1");
        s = Place(p, "Melee", GuardTile(s, 7));
        int meat = Meat(s), score = Score(s);
        s = Until(p, x => x.Contains("textmesh hint(Clone) \"+10\""), 15, 0.1f);
        Assert.Equal(meat + 10, Meat(s));
        Assert.Equal(score + 10, Score(s));

        // The meat carrier of wave 2 drops its meat where it dies.
        s = Until(p, x => Objs(x, "meat_item(Clone)").Count > 0, 25, 0.1f);
        meat = Meat(s);
        s = p.Do("click " + Obj(s, "meat_item(Clone)"));
        Assert.Empty(Objs(s, "meat_item(Clone)"));
        Assert.Equal(meat + 20, Meat(s));
        Assert.Contains("textmesh hint(Clone) \"+20\"", s);
    }

    [Fact]
    public void TheFreeMeatButtonAddsTwenty()
    {
        Play p = Main(ForcePlayLevel);
        string s = PlayForcedUntil(p, "MEAT");
        int meat = Meat(s);
        s = p.Do("click " + TexAt(s, "unit_MEAT(Clone)"));
        Assert.Equal(meat + 20, Meat(s));
        Assert.Equal("unit_MEAT_disable", TexOf(s, "unit_MEAT(Clone)"));
    }

    static readonly string[] Forced = { "Melee", "LongRange", "BeastMaster", "MEAT" };

    static string[] ActiveSlots(string s) => Forced.Where(u => TexOf(s, "unit_" + u + "(Clone)") is string t && t != "" && !t.EndsWith("_disable")).ToArray();

    /// <summary>Lets the small game pick slots, placing each unit it grants, until it grants this one.</summary>
    static string PlayForcedUntil(Play p, string unit)
    {
        int tile = 0;
        for (int round = 0; round < 12; ++round)
        {
            string s = Until(p, x => ActiveSlots(x).Length > 0, 15, 0.1f);
            Assert.Single(ActiveSlots(s));
            string got = ActiveSlots(s)[0];
            if (got == unit) return s;
            s = Place(p, got, GuardTile(s, tile++));
            Assert.Empty(ActiveSlots(s));
        }
        throw new Exception("the small game never granted " + unit);
    }

    [Fact]
    public void TheForcedPlayLevelGrantsOneFreeSlotAtATime()
    {
        Play p = Main(ForcePlayLevel);
        string s = p.Screen;
        Assert.Empty(ActiveSlots(s));
        s = Until(p, x => ActiveSlots(x).Length > 0, 15, 0.1f);
        Assert.Single(ActiveSlots(s));
        string unit = ActiveSlots(s)[0];
        int meat = Meat(s);
        if (unit == "MEAT") s = p.Do("click " + TexAt(s, "unit_MEAT(Clone)"));
        else s = Place(p, unit, GuardTile(s, 6));
        Assert.Empty(ActiveSlots(s));
        Assert.Equal(unit == "MEAT" ? meat + 20 : meat, Meat(s));
    }

    [Fact]
    public void PauseSpeedAndCameraButtonsWork()
    {
        Play p = Main(1);
        string s = p.Do("click " + TexAt(p.Screen, "btn_pause(Clone)"), "wait 0.5");
        Assert.True(GameManager.IsState(GameManager.PAUSE.Instance));
        Assert.Contains("texture pause_window", s);
        s = p.Do("click " + Btn(s, "Sound"), "click " + Btn(s, "Music"));
        Assert.False(GameData.EnableSound);
        Assert.False(GameData.EnableMusic);
        Assert.Contains("toggle \"Sound\" off", s);
        s = p.Do("click " + Btn(s, "CloseBut"), "wait 0.1");
        Assert.True(GameManager.IsState(GameManager.MAIN.Instance));
        Assert.DoesNotContain("pause_window", s);

        s = p.Do("click " + TexAt(s, "btn_speed(Clone)"));
        Assert.Equal(2f, Time.timeScale);
        Assert.Contains("tex=icon_x2", s);
        s = p.Do("click " + TexAt(s, "btn_speed(Clone)"));
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("tex=icon_x2", s);

        string ground = Obj(s, "Ground");
        s = p.Do("click " + TexAt(s, "btn_camera(Clone)"), "wait 0.5");
        Assert.Equal(45f, Camera.main.fieldOfView);
        Assert.NotEqual(ground, Obj(s, "Ground"));
        ground = Obj(s, "Ground");
        s = p.Do("drag 400 300 300 250");
        Assert.NotEqual(ground, Obj(s, "Ground"));

        // Replay reloads the level; the other buttons go to the world map and the menu.
        foreach (var (button, scene) in new[] { ("replay", "SP_1"), ("ButHelp", "WorldMap"), ("return", "MainMenu") })
        {
            if (!s.StartsWith("scene SP_1")) Application.LoadLevel("SP_1");
            s = p.Do("wait 1.7");
            s = p.Do("click " + TexAt(s, "btn_pause(Clone)"), "wait 0.5");
            int log = p.Log.Length;
            s = p.Do("click " + Btn(s, button), "wait 1");
            Assert.StartsWith("scene " + scene, s);
            Assert.Contains("Loaded scene " + scene, p.Log.Substring(log));
        }
    }

    [Fact]
    public void AtLifeZeroTheGameOverWindowPaysAndSavesShells()
    {
        Play p = Main(32);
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

        // Replay reloads the level; the other buttons go to the world map and the menu (each
        // after another loss, brought on at once).
        foreach (var (button, scene) in new[] { ("replay", "SP_32"), ("ButHelp", "WorldMap"), ("return", "MainMenu") })
        {
            if (button != "replay")
            {
                if (!s.StartsWith("scene SP_32")) Application.LoadLevel("SP_32");
                p.Do("wait 1.7");
                PlayerController.Inst.SetDamage(20);
                s = p.Do("wait 6.5");
            }
            int log = p.Log.Length;
            s = p.Do("click " + Btn(s, button), "wait 1");
            Assert.StartsWith("scene " + scene, s);
            Assert.Contains("Loaded scene " + scene, p.Log.Substring(log));
        }
    }

    [Fact]
    public void WinningTurnsMeatIntoScoreShowsTheBonusAndTheFinishWindowAndSaves()
    {
        Play p = Main(1);
        string s = Place(p, "Melee", GuardTile(p.Screen, 6));
        s = p.Do("wait 5.1");
        s = Place(p, "Melee", GuardTile(s, 7));
        s = Until(p, x => x.Contains("tex=levelfinish_text"), 60, 0.5f);
        int meat = Meat(s), score = Score(s);
        Assert.True(meat > 0);
        s = Until(p, x => x.Contains("tex=btn_treasure"), 10, 0.1f);
        s = p.Do("wait 0.5");
        s = p.Do("click " + TexAt(s, "btn_treasure(Clone)"), "wait 0.2");
        Assert.Contains("texture bonus_window", s);
        s = p.Do("wait 1");
        s = p.Do("click " + Btn(s, "butbonus"), "wait 3.5");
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

        s = p.Do("click " + Btn(s, "butnext"), "wait 1");
        Assert.Equal(2, GameManager.LevelNum);
        Assert.StartsWith("scene WorldMap", s);
    }

    // ---------------------------------------------------------------- rules the jobs rest on

    [Fact]
    public void TheShellCounterShowsWhatIsPaidForAnExactMultipleOfFifty()
    {
        Play p = Main(1);
        int gold = GameData.Gold;
        // Losing the 20 life costs 100 points, leaving 100.
        PlayerController.Inst.UpdateScore(200);
        PlayerController.Inst.SetDamage(20);
        string s = p.Do("wait 8");
        Assert.Equal(gold + 2, GameData.Gold);
        Assert.Equal(gold + 2, LabelAfter(s, "Shell"));
    }

    [Fact]
    public void CountersFollowTheirValues()
    {
        Play p = Main(1);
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
        Play p = Main(4, Key.BeastMaster, Key.Fly);
        string s = Place(p, "BeastMaster", GuardTile(p.Screen, 3));
        s = Place(p, "Fly", GuardTile(s, 5));
        Assert.Single(Objs(s, "bat(Clone)"));
        Until(p, x => Objs(x, "enemy_fly1(Clone)").Count > 0, 40, 0.5f);
        ActionBase fly = GameObject.Find("enemy_fly1(Clone)").GetComponent<ActionBase>();
        Until(p, x => fly.m_Life < fly.m_MaxLife, 5, 0.1f);
        Assert.True(fly.transform.position.x < 5);
    }

    [Fact]
    public void AKillInTheNightLevelPaysHalf()
    {
        Play p = Main(NightLevel);
        string s = Place(p, "Melee", GuardTile(p.Screen, 6));
        s = p.Do("wait 5.1");
        s = Place(p, "Melee", GuardTile(s, 7));
        Until(p, x => x.Contains("textmesh hint(Clone) \"+5\""), 20, 0.1f);
        Assert.DoesNotContain("\"+10\"", p.Screen);
    }
}
