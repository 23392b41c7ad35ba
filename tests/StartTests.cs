/*
 * Starts a fresh game and checks that after one second it shows the logo scene with a loading
 * percentage. After four more seconds it shows the main menu with its title, background, four
 * buttons and login, and the log shows the logo scene loading first.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartsAtTheLogoAndReachesTheMainMenu()
    {
        Play p = new Play();
        string logo = p.Do("wait 1");
        Assert.StartsWith("scene StartLogo", logo);
        Assert.Contains("texture logo", logo);
        Assert.Matches("label \"Loading \\d+%\"", logo);
        Assert.Equal(1, GameData.Language);

        string menu = p.Do("wait 4");
        Assert.StartsWith("scene MainMenu", menu);
        Assert.Contains("guitexture sprite tex=title [", menu);
        Assert.Contains("guitexture sprite tex=menu_background [", menu);
        foreach (string b in new[] { "btn_play", "btn_help", "btn_about", "btn_setup" })
            Assert.Contains(b, menu);
        Assert.Contains("style=Login", menu);
        Assert.True(p.Log.IndexOf("Loaded scene StartLogo") < p.Log.IndexOf("Loaded scene MainMenu"));
    }
}
