/*
 * Drives the main menu of a fresh game through Play, clicking on-screen elements by the text of
 * their screen lines. It then checks the resulting screen text, the GameData statics, the engine
 * log and the save file. Each test starts from Menu, which builds a Play with its own save folder
 * and waits until the MainMenu scene is shown. Tap clicks and then waits one second before the
 * screen is read. Log checks compare counts taken just before and just after a step.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The main menu's windows: help, about, setup, accounts and the full-version panel.</summary>
public class MenuTests
{
    static Play Menu(bool lite = false)
    {
        // The lite flag is passed straight through to the host.
        Play p = new Play(lite);
        Assert.StartsWith("scene MainMenu", p.Do("wait 5"));
        return p;
    }

    /// <summary>
    /// Clicks the centre of the first screen line containing the text, waits one second, and
    /// returns the screen after the wait.
    /// </summary>
    static string Tap(Play p, string text) => p.Click(text, "wait 1");

    /// <summary>
    /// Any open menu window adds "window " text to the screen.
    /// </summary>
    static void NoWindow(string screen) => Assert.DoesNotContain("window ", screen);

    [Fact]
    public void HelpStepsThroughThreePagesAndCloses()
    {
        Play p = Menu();
        string s = Tap(p, "tex=btn_help");
        Assert.Contains("label \"1/3\"", s);
        // Previous is disabled on page one and next on page three, read from the state word that
        // ends each button's line.
        Assert.EndsWith("disabled", Line(s, "style=butprevious"));
        s = Tap(p, "style=butnext");
        Assert.Contains("label \"2/3\"", s);
        Assert.EndsWith("enabled", Line(s, "style=butprevious"));
        s = Tap(p, "style=butnext");
        Assert.Contains("label \"3/3\"", s);
        Assert.EndsWith("disabled", Line(s, "style=butnext"));
        Assert.Contains("label \"2/3\"", Tap(p, "style=butprevious"));
        NoWindow(Tap(p, "style=CloseBut"));
        // Reopening help after closing it starts again at page 1/3.
        Assert.Contains("label \"1/3\"", Tap(p, "tex=btn_help"));
    }

    [Fact]
    public void AboutShowsTheCreditsAndCloses()
    {
        Play p = Menu();
        string s = Tap(p, "tex=btn_about");
        Assert.Contains("Producer/Programmer", s);
        NoWindow(Tap(p, "style=CloseBut"));
        // Checks that another window opens once about is closed.
        Assert.Contains("toggle \"Sound\"", Tap(p, "tex=btn_setup"));
    }

    [Fact]
    public void SetupTurnsSoundAndMusicOff()
    {
        Play p = Menu();
        // Menu music plays before setup is touched, and it stops only after the music toggle is
        // switched off.
        Assert.True(MainMenu.Inst.audio.isPlaying);
        Tap(p, "tex=btn_setup");
        Assert.Contains("toggle \"Sound\" off", Tap(p, "toggle \"Sound\""));
        Assert.False(GameData.EnableSound);
        Assert.Contains("toggle \"Music\" off", Tap(p, "toggle \"Music\""));
        Assert.False(GameData.EnableMusic);
        Assert.False(MainMenu.Inst.audio.isPlaying);
        NoWindow(Tap(p, "style=CloseBut"));
        // With sound off, opening help must add no button sound to the log.
        int sounds = Engine.Log.Count(l => l == "Sound: button");
        Assert.Contains("label \"1/3\"", Tap(p, "tex=btn_help"));
        Assert.Equal(sounds, Engine.Log.Count(l => l == "Sound: button"));
        Assert.False(MainMenu.Inst.audio.isPlaying);
    }

    [Fact]
    public void AccountsAreCreatedSelectedAndDeleted()
    {
        Play p = Menu();
        string s = Tap(p, "style=Login");
        Assert.Contains("Please enter a user name", s);
        // OK stays disabled while the name field is empty.
        Assert.EndsWith("disabled", Line(s, "style=but_ok"));
        Tap(p, "textfield");
        s = p.Do("type Ann", "wait 0.1");
        NoWindow(Tap(p, "style=but_ok"));
        Assert.Contains("button \"Ann\" style=Login", p.Screen);

        s = Tap(p, "style=Login");
        Assert.Contains("account(1)", s);
        Tap(p, "Click to create a new account");
        Tap(p, "textfield");
        s = p.Do("type Ann", "wait 0.1");
        // Retyping the existing name Ann keeps OK disabled. Appending "a" makes the new name Anna,
        // which enables OK and becomes the current user.
        Assert.EndsWith("disabled", Line(s, "style=but_ok"));
        s = p.Do("type a", "wait 0.1");
        s = Tap(p, "style=but_ok");
        Assert.Contains("account(2)", s);
        Assert.Equal("Anna", GameData.UserName);
        s = Tap(p, "button \"Ann\"");
        Assert.Equal("Ann", GameData.UserName);
        // Selecting a row moves the highlight texture onto it, so both lines carry the same rect.
        Assert.Equal(Box(Line(s, "button \"Ann\"")), Box(Line(s, "texture highlight")));
        s = Tap(p, "button \"Anna\"");
        Assert.Equal(Box(Line(s, "button \"Anna\"")), Box(Line(s, "texture highlight")));

        // Ann's rect is kept so the test can check that Anna moves up into that row after Ann is
        // deleted.
        string annRow = Box(Line(s, "button \"Ann\""));
        // The first (Delete) on screen asks to confirm removing Ann. CloseBut cancels it and
        // leaves both accounts.
        Assert.Contains("( Ann )", Tap(p, "(Delete)"));
        Assert.Contains("account(2)", Tap(p, "style=CloseBut"));
        Tap(p, "(Delete)");
        s = Tap(p, "style=but_ok");
        Assert.Contains("account(1)", s);
        Assert.DoesNotContain("button \"Ann\"", s);
        Assert.Equal(annRow, Box(Line(s, "button \"Anna\"")));

        // Closing the list reads user data exactly once more.
        int reads = Engine.Log.Count(l => l == "---Start to load user data---");
        NoWindow(Tap(p, "style=CloseBut"));
        Assert.Equal(reads + 1, Engine.Log.Count(l => l == "---Start to load user data---"));
        Assert.Contains("button \"Anna\" style=Login", p.Screen);
        // After Ann is deleted, the save file's type-and-value lines hold only Anna.
        Assert.Equal(new[] { "short 2", "string Anna", "int 1", "string Anna", "int 0", "int 0" },
            File.ReadAllLines(Path.Combine(p.SaveDir, Webman.LocalStream.FileName)));

        Tap(p, "style=Login");
        Tap(p, "(Delete)");
        Assert.Contains("account(0)", Tap(p, "style=but_ok"));   // the current and last account
        // The third save line, which read int 1 while Anna remained, now reads int 0.
        Assert.Equal("int 0", File.ReadAllLines(Path.Combine(p.SaveDir, Webman.LocalStream.FileName))[2]);
    }

    /// <summary>
    /// Greedy match from the first [ to the last ] on a line. For example, button "Ann" style=Login
    /// [10,40,200,30] enabled yields [10,40,200,30], so equal strings mean the same position and
    /// size.
    /// </summary>
    static string Box(string line) => Regex.Match(line, @"\[.*\]").Value;

    [Fact]
    public void LiteFullVersionPanelOpensTheTrailerAndCloses()
    {
        Play p = Menu(lite: true);
        string s = Tap(p, "style=Login");
        // In lite mode, the login button shows a paihang button that logs an ExternalEval opening
        // the trailer. Butbonus then closes the panel.
        Assert.Contains("style=paihang", s);
        Tap(p, "style=paihang");
        Assert.Contains("ExternalEval: window.open('http://www.youtube.example/watch?v=trailer'", p.Log);
        NoWindow(Tap(p, "style=butbonus"));
        Assert.Contains("label \"1/3\"", Tap(p, "tex=btn_help"));
    }

    [Fact]
    public void FullAccountListDisablesOnlyTheCreateRow()
    {
        Play p = Menu();
        // Users are added straight through GameData, up to MAXUSER, before the list is opened.
        for (int i = 1; i <= GameData.MAXUSER; ++i) GameData.AddNewUser("user" + i);
        string s = Tap(p, "style=Login");
        Assert.Contains("account(15)", s);
        Assert.EndsWith("disabled", Line(s, "Click to create a new account"));
        // The closing quote in the match keeps the user10 to user15 lines from matching user1's
        // line.
        Assert.EndsWith("enabled", Line(s, "button \"user1\""));
        s = Tap(p, "Click to create a new account");
        // With the list full, the create row opens no name field and the count stays at 15.
        Assert.DoesNotContain("textfield", s);
        Assert.Equal(15, GameData.UserCount);
        Tap(p, "button \"user1\"");
        Assert.Equal("user1", GameData.UserName);
        // s is still the screen from the create tap, where user12 is not shown. The wheel at
        // user1's centre scrolls it into view.
        Assert.DoesNotContain("user12", s);
        p.Do("wheel " + At(s, "button \"user1\"") + " 9");
        Tap(p, "button \"user12\"");
        Assert.Equal("user12", GameData.UserName);
    }

    [Fact]
    public void SavedTotalsDoNotDriftAndSurviveARestart()
    {
        Play p = Menu();
        GameData.AddNewUser("Ann");
        GameData.SetUnlockLevel(2);
        GameData.SetHighscore(0, 100);
        GameData.SetHighscore(1, 50);
        // Saving twice must not add the scores again. The total stays 150, that is 100 plus 50, in
        // HiScore and in the file.
        GameData.SaveUserData();
        GameData.SaveUserData();
        Assert.Equal(150, GameData.HiScore);
        Assert.Contains("int 150", File.ReadAllLines(Path.Combine(p.SaveDir, Webman.LocalStream.FileName)));

        GameData.UnlockNewKey(GameData.KeyID.Wizard);
        Assert.Equal(3, GameData.AllGuardItemCount);
        GameData.SaveGameData();
        // A new Play on the same folder reloads the saved data into the GameData statics that the
        // last checks read.
        p.Do("quit");
        new Play(saveDir: p.SaveDir).Do("wait 5");
        Assert.Equal(3, GameData.AllGuardItemCount);
        Assert.Equal(1, GameData.AllGuardItems[(int)GameData.ItemMapID.Wizard]);
    }
}
