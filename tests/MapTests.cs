/*
 * Drives the world map, and the scenes it opens, by clicking points read from the screen text. Map
 * writes the given PlayerPrefs entries, waits through the start so they are read as the save, then
 * presses the menu's play button. Click finds a drawn item with At and clicks it; it can filter by
 * x to tell the toolbar copy of a unit button (right) from the library copy (left). Results are
 * checked in the screen text, GameData and PlayerPrefs, and one test quits and restarts on the
 * same save directory.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The world map, its edit screen, the shop, the camps and the achievements, played through the host.</summary>
public class MapTests
{
    /// <summary>A game with the given saved progress (PlayerPrefs entries), opened at the world map
    /// through the menu's Play button.</summary>
    static Play Map(params (string key, int value)[] save)
    {
        Play p = new Play();
        // The entries go in before any wait, so they are in place when the game first runs and
        // loads its save.
        foreach (var (k, v) in save) PlayerPrefs.SetInt(k, v);
        p.Do("wait 5");
        Click(p, "tex=btn_play_", "wait 1.5");
        Assert.StartsWith("scene WorldMap", p.Screen);
        return p;
    }

    /// <summary>
    /// A key is saved as "key" plus its number with the value 1, the form the unlocks take in
    /// PlayerPrefs.
    /// </summary>
    static (string, int) Key(GameData.KeyID k) => ("key" + (int)k, 1);

    /// <summary>Clicks the first drawn thing naming what (and passing where, by its x), then waits.</summary>
    static string Click(Play p, string what, string wait = "wait 0.5", Func<int, bool> where = null)
    {
        // Asks At lazily for the 0th, 1st, ... occurrence and stops at the first whose x passes
        // where; with no where, the first occurrence is used. The search ends at 99 occurrences,
        // and First throws when none qualifies.
        string s = p.Screen, xy = Enumerable.Range(0, 99).Select(n => At(s, what, n)).First(c => where == null || where(int.Parse(c.Split(' ')[0])));
        return p.Do("click " + xy, wait);
    }

    /// <summary>
    /// First throws when no mark has that id.
    /// </summary>
    static GUILevelMark3D Mark(int id) => WorldMap.Inst.m_LevelMarkList.Cast<GUILevelMark3D>().First(m => m.m_ID == id);

    /// <summary>
    /// Only the first ActivGuardItemCount entries count as equipped; any entries past them are left
    /// out.
    /// </summary>
    static int[] Equipped() => GameData.ActivGuardItems.Take(GameData.ActivGuardItemCount).Select(i => (int)i).ToArray();

    /// <summary>
    /// A unit button can be drawn both in the toolbar on the right and in the library on the left,
    /// and these x limits pick which one is clicked.
    /// </summary>
    static bool Toolbar(int x) => x > 900;
    static bool Library(int x) => x < 800;

    [Fact]
    public void MapShowsTotalScoreAndGold_DragPansTheCamera()
    {
        // With unlockLevel 2 only hiscore0 and hiscore1 are added, 120 + 230 = 350, so the 999 of
        // hiscore2 stays out.
        Play p = Map(("unlockLevel", 2), ("hiscore0", 120), ("hiscore1", 230), ("hiscore2", 999), ("gold", 75));
        string s = p.Screen;
        Assert.Contains("texture icon_score", s);
        Assert.Contains("label \"350\"", s);   // levels below the unlock level
        Assert.Contains("label \"75\"", s);
        int x0 = int.Parse(At(s, "Level Mark 1 ").Split(' ')[0]);
        // A 40-pixel drag must move the mark more than 100 pixels, and the drag is not taken as a
        // click on a mark.
        p.Do("drag 500 480 540 480", "wait 0.1");
        Assert.True(int.Parse(At(p.Screen, "Level Mark 1 ").Split(' ')[0]) > x0 + 100);
        Assert.DoesNotContain("btn_cancel", p.Screen);
    }

    [Fact]
    public void UnlockedMarksHighlightAndOpenTheEditScreen_CancelAndStart()
    {
        Play p = Map(("unlockLevel", 2));
        // Moving the pointer alone, with no click, highlights the mark.
        p.Do("move " + At(p.Screen, "Level Mark 2 "));   // the player points at the mark
        Assert.Equal(GUILevelMark3D.StateID.Highlight, Mark(2).GetState());

        // Mark 4 lies past unlockLevel 2, so the click opens nothing and leaves the mark
        // unhighlighted.
        Click(p, "Level Mark 4 ");          // beyond the unlock level
        Assert.DoesNotContain("btn_cancel", p.Screen);
        Assert.Equal(GUILevelMark3D.StateID.Normal, Mark(4).GetState());

        string edit = Click(p, "Level Mark 3 ");
        // Mark 3 opens the edit screen with the level's title, a preview and the toolbar, while
        // the map's shop button is hidden.
        Assert.Contains("guitext LevelText(Clone) \" 3. Wolfdogs everywhere", edit);
        Assert.Contains("tex=level_preview2", edit);
        Assert.Contains("tex=btn_start_", edit);
        Assert.Contains("tex=unit_Melee_", edit);
        Assert.DoesNotContain("btn_shop", edit);

        // Cancel brings back the map buttons.
        string map = Click(p, "tex=btn_cancel_");
        Assert.DoesNotContain("btn_cancel", map);
        Assert.Contains("tex=btn_shop_", map);
        Assert.Equal(GUILevelMark3D.StateID.Normal, Mark(3).GetState());   // no mark left selected

        Click(p, "Level Mark 3 ");
        // Start stores the level number and loads SP_ plus that number.
        Click(p, "tex=btn_start_", "wait 1");
        Assert.Equal(3, GameManager.LevelNum);
        Assert.Contains("Loaded scene SP_3", p.Log);
        Assert.True(SoundPlayer.Instance == null);   // the map music stops for the battle
    }

    [Fact]
    public void EditableSoldierKeyLetsTheToolbarBeEdited_UpToTheSlotCount()
    {
        // Besides the key, items 2, 3, 4 and 6 are saved as owned; the expected arrays show 0 and
        // 1 equipped from the start.
        Play p = Map(Key(GameData.KeyID.EditableSoldier), ("item2", 1), ("item3", 1), ("item4", 1), ("item6", 1));
        Click(p, "Level Mark 1 ");
        // Each library click appends its item: 2, 3 and 4 fill the five slots, so item 6 is left
        // out.
        foreach (string unit in new[] { "BeastMaster", "Spear", "Wizard", "Wolf" })
            Click(p, "tex=unit_" + unit + "_", "wait 1", Library);
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Equipped());   // five slots: the wolf did not fit
        Assert.DoesNotContain("tex=unit_Wolf_disable", p.Screen);

        // Clicking a toolbar copy unequips that item, and the remaining items keep their order.
        string s = Click(p, "tex=unit_LongRange_", "wait 1", Toolbar);
        Assert.Equal(new[] { 0, 2, 3, 4 }, Equipped());
        Assert.Contains("tex=unit_LongRange_normal", s);   // back in the library, selectable again
        // The freed slot takes the wolf, added at the end.
        Click(p, "tex=unit_Wolf_", "wait 1", Library);
        Assert.Equal(new[] { 0, 2, 3, 4, 6 }, Equipped());
    }

    [Fact]
    public void WithoutTheEditableSoldierKeyTheToolbarStaysGreyed()
    {
        Play p = Map(("item2", 1));
        string s = Click(p, "Level Mark 1 ");
        Assert.Contains("tex=unit_Melee_disable", s);
        Assert.DoesNotContain("unit_BeastMaster", s);   // no library
        // Without the key, a toolbar click removes nothing.
        Click(p, "tex=unit_Melee_", "wait 0.5", Toolbar);
        Assert.Equal(new[] { 0, 1 }, Equipped());
    }

    [Fact]
    public void StartDoesNothingWhileNoUnitIsEquipped()
    {
        Play p = Map(Key(GameData.KeyID.EditableSoldier));
        Click(p, "Level Mark 1 ");
        // Both starting units are taken off, leaving no item equipped.
        Click(p, "tex=unit_Melee_", "wait 1", Toolbar);
        Click(p, "tex=unit_LongRange_", "wait 1", Toolbar);
        Assert.Empty(Equipped());
        // Start with an empty toolbar stays on the map and loads no level.
        Click(p, "tex=btn_start_", "wait 1.5");
        Assert.StartsWith("scene WorldMap", p.Screen);
        Assert.DoesNotContain("SP_1", p.Log);
    }

    [Fact]
    public void ShopSellsUnlockedItems_SavesAndReturnsToTheMap()
    {
        // Range(15, 17) writes key15 to key31, seventeen keys, plus the shop key and 250 shells;
        // the shop then draws seventeen shop_ buttons.
        var save = Enumerable.Range(15, 17).Select(k => ("key" + k, 1)).Append(Key(GameData.KeyID.Shop)).Append(("gold", 250));
        Play p = Map(save.ToArray());
        Assert.Contains("label \"250\"", Click(p, "tex=btn_shop_", "wait 1.5"));
        Assert.StartsWith("scene Shop", p.Screen);
        Assert.Equal(17, p.Screen.Split('\n').Count(l => l.StartsWith("guitexture shop_")));

        // Selecting an item shows its name before it is bought.
        Assert.Contains("[Steel Sword]", Click(p, "tex=shop_MeleeWeaponV2_"));
        // The sword costs 100 here: 250 drops to 150, its button greys out and CupState[3] becomes
        // 1.
        string s = Click(p, "tex=btn_buy_");
        Assert.Contains("Thank you for shopping!", s);
        Assert.Contains("label \"150\"", s);
        Assert.Contains("tex=shop_MeleeWeaponV2_disable", s);
        Assert.True(GameData.IsPurchaseShopItem(GameData.ShopItemID.MeleeWeaponV2));
        Assert.Equal(1, GameData.CupState[3]);

        // The first box costs another 100 and raises the slot count to 6; a second purchase is
        // refused without charge, leaving 50.
        Click(p, "tex=shop_ItemBox1_");
        Click(p, "tex=btn_buy_");
        Assert.Equal(6, GameData.MaxActivItemSlot);
        Click(p, "tex=shop_ItemBox1_");      // sold out: no second slot
        Click(p, "tex=btn_buy_");
        Assert.Equal(6, GameData.MaxActivItemSlot);
        Assert.Equal(50, GameData.Gold);

        // At 50 shells the next sword is refused and no shells are taken.
        Click(p, "tex=shop_MeleeWeaponV3_");
        s = Click(p, "tex=btn_buy_");
        Assert.Contains("You don't have enough shells", s);
        Assert.False(GameData.IsPurchaseShopItem(GameData.ShopItemID.MeleeWeaponV3));
        Assert.Equal(50, GameData.Gold);

        // Leaving writes the gold, the purchase and the slot count to PlayerPrefs before the map
        // loads.
        Click(p, "tex=btn_leave_", "wait 1.5");
        Assert.StartsWith("scene WorldMap", p.Screen);
        Assert.Equal(50, PlayerPrefs.GetInt("gold"));
        Assert.Equal(1, PlayerPrefs.GetInt("purchased" + (int)GameData.ShopItemID.ItemBox1));
        Assert.Equal(6, PlayerPrefs.GetInt("maxActivItemSlot"));
    }

    [Fact]
    public void MenuButtonsStayShutWithoutTheirKeys()
    {
        Play p = Map();
        // Without its key, each of these buttons shows disabled, and a click changes no scene and
        // opens no window.
        foreach (string b in new[] { "shop", "soldiercamp", "monstercamp", "achievements" })
        {
            Assert.Contains("tex=btn_" + b + "_disable", Click(p, "tex=btn_" + b + "_", "wait 1"));
            Assert.StartsWith("scene WorldMap", p.Screen);
            Assert.DoesNotContain("style=window ", p.Screen);   // no window opened
        }
    }

    [Fact]
    public void CampsShowTheInfoOfUnlockedUnits()
    {
        Play p = Map(Key(GameData.KeyID.SoldierCamp), Key(GameData.KeyID.MonsterCamp), ("unlockLevel", 1));
        Click(p, "tex=btn_soldiercamp_", "wait 1.5");
        Assert.StartsWith("scene SoldierCamp", p.Screen);
        Click(p, "object Giant ");           // key level 24: locked
        Assert.DoesNotContain("texture actorinfo_window", p.Screen);
        // An unlocked unit opens its info window with its name, and butbonus closes it again.
        string s = Click(p, "object Melee ");
        Assert.Contains("texture actorinfo_window", s);
        Assert.Contains("Swordsman", s);
        s = Click(p, "style=butbonus");
        Assert.DoesNotContain("Swordsman", s);
        Click(p, "tex=btn_exit_", "wait 1.5");
        Assert.StartsWith("scene WorldMap", p.Screen);

        // The monster camp works the same way with its own units.
        Click(p, "tex=btn_monstercamp_", "wait 1.5");
        Assert.StartsWith("scene MonsterCamp", p.Screen);
        Assert.Contains("texture actorinfo_window", Click(p, "object Monster1_1 "));
        Click(p, "style=butbonus");
        Click(p, "tex=btn_exit_", "wait 1.5");
        Assert.StartsWith("scene WorldMap", p.Screen);
    }

    [Fact]
    public void AchievementsListTheProgressOfAllFifteen()
    {
        // With cup0 at 16 and cup5 at 5000, the list shows a 50% row and a 100% row.
        Play p = Map(Key(GameData.KeyID.Achievment), ("cup0", 16), ("cup5", 5000));
        string s = Click(p, "tex=btn_achievements_", "wait 1");
        Assert.Contains("Super Defender: Completed all levels", s);
        Assert.Contains("label \"50%\"", s);
        Assert.Contains("label \"100%\"", s);   // capped
        Assert.DoesNotContain("Queen of Ice World", s);
        // A wheel of 9 over the list scrolls down to its last rows.
        s = p.Do("wheel " + At(s, "Super Defender") + " 9");
        Assert.Contains("Queen of Ice World", s);   // the wheel brings the last rows into view
        s = Click(p, "style=CloseBut");
        Assert.DoesNotContain("Super Defender", s);
        Assert.Contains("tex=btn_cancel_", Click(p, "Level Mark 1 "));   // the map answers again
    }

    [Fact]
    public void BackSavesProgressAndMapPosition_TheNextStartReadsThem()
    {
        Play p = Map(Key(GameData.KeyID.Shop), ("gold", 40), ("purchased3", 1));
        // Pans the map so the camera point is no longer where it started.
        p.Do("drag 500 480 540 480", "wait 0.1");
        Vector3 point = CameraPoint.Instance.transform.position;
        // Going back to the menu stops the map music and stores the camera point's x as "mx".
        Click(p, "tex=btn_back_", "wait 1.5");
        Assert.StartsWith("scene MainMenu", p.Screen);
        Assert.True(SoundPlayer.Instance == null);
        Assert.Equal(point.x, PlayerPrefs.GetFloat("mx"), 3);
        p.Do("quit");

        // The new Play opens the same save directory, so it reads what the quit game wrote.
        Play next = new Play(saveDir: p.SaveDir);
        next.Do("wait 5");
        // The gold, the shop key and purchased3 (ArrowWeaponV3) all come back from the save.
        Assert.Equal(40, GameData.Gold);
        Assert.True(GameData.IsUnlockKey(GameData.KeyID.Shop));
        Assert.True(GameData.IsPurchaseShopItem(GameData.ShopItemID.ArrowWeaponV3));
        Click(next, "tex=btn_play_", "wait 1.5");
        // The map reopens at the panned camera point, in both x and z.
        Assert.Equal(point.x, CameraPoint.Instance.transform.position.x, 3);
        Assert.Equal(point.z, CameraPoint.Instance.transform.position.z, 3);
        // With the shop key saved, the shop button is enabled.
        Assert.Contains("tex=btn_shop_normal", next.Screen);
    }
}
