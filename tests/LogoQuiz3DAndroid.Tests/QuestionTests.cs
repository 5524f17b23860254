/*
 * Plays single logos from the first level's screen: answer checking with wrong, almost and correct
 * results, the coin costs of hints and of resolving, the solved view with its share link, the
 * tablet's own keys, the volume keys, and progress kept through a restart. OpenLogo starts the
 * device and taps through the level select to the logo at the given zero-based index, whose view
 * id is numbered from 1. The last theory calls Logo.IsTitleCorrect directly, without the device.
 */
namespace LogoQuiz3DAndroid.Tests;

public class QuestionTests : DeviceTest
{
    private string OpenLogo(int logo, bool tablet = false)
    {
        Start(tablet);
        return Do("tap btnLevels", "tap ImageLevelSelect1", $"tap logo{logo + 1}");
    }

    [Fact]
    public void AnswersAreWrongAlmostOrCorrectWithCoinsAndCounters()
    {
        OpenLogo(0);

        var screen = Do("type editText_Answer Zzzz", "tap button_checkAnswer");
        Assert.Contains("imageView_answerfeedback ImageView image wrong", screen);
        // Dropping the first letter of the real answer is close enough to count as almost.
        screen = Do("back", "tap logo1", "type editText_Answer " + Answer(0, 0).Substring(1), "tap button_checkAnswer");
        Assert.Contains("imageView_answerfeedback ImageView image noteven", screen);
        // The wrong entry and the almost entry are each counted once in Config.
        Assert.Equal((1, 1), (Config.FalseTitlesEntered, Config.AlmostTitlesEntered));

        Do("back", "tap logo1");
        // Upper case and a trailing space still match, and the enter key submits the answer just
        // as the Check button does.
        screen = Do($"type editText_Answer {Answer(0, 0).ToUpper()} ", "key editText_Answer enter");
        Assert.Contains("[dialog] Correct!", screen);
        Assert.Contains("button_checkAnswer Button \"Check\" disabled", screen);
        Assert.Contains("logoActive1 ImageView\n", Do("ok"));
        screen = Do("back", "back");
        Assert.Contains("(1 of 210)", Line(screen, "btnLevels"));
        // A solved logo adds 5 coins to the starting 50.
        Assert.Contains("txtCoins TextView \"55\"", screen);
    }

    [Fact]
    public void HintsCostCoinsInOrderAndReopenFree()
    {
        OpenLogo(0);

        // Hint 2 is refused while hint 1 is closed, and the refusal costs nothing, since hint 1
        // then takes 50 to 40.
        Assert.Contains("Open the first hint before the second.", Do("tap button_showHint2"));
        var screen = Do("ok", "tap button_showHint");
        Assert.Contains("textView_coinsAvailable TextView \"40\"", screen);
        Assert.Contains("button_showHint Button \"Hint 1 (10)\" drawable hint_bgActive", screen);
        // Hint 2 costs 20, taking 40 to 20; reopening hint 1 stays free at 20, and resolving needs
        // more than the 20 that are left.
        Assert.Contains("textView_coinsAvailable TextView \"20\"", Do("ok", "tap button_showHint2"));
        screen = Do("ok", "tap button_showHint");
        Assert.Contains("textView_coinsAvailable TextView \"20\"", screen);
        Assert.Contains("[dialog] Resolve\n  Not enough coins.", Do("ok", "tap button_resolveIt"));
        // 30 is 10 plus 20, and the free reopening adds no third hint.
        Assert.Equal((30, 2), (Config.TotalCoinsSpent, Config.TotalHintsUsed));
    }

    [Fact]
    public void ResolveFillsTheAnswerAndTooFewCoinsShowTheMessage()
    {
        OpenLogo(0);

        var screen = Do("tap button_resolveIt");
        Assert.Contains($"editText_Answer EditText \"{Answer(0, 0)}\"", screen);
        // Resolving takes the 50 starting coins to 0, so even hint 1 is then refused.
        Assert.Contains("textView_coinsAvailable TextView \"0\"", screen);
        Assert.Contains("[dialog] Hint\n  Not enough coins.", Do("tap button_showHint"));
        Assert.Contains("[dialog] Correct!", Do("ok", "tap button_checkAnswer"));
    }

    [Fact]
    public void ASolvedLogoShowsItsTitleAndDescriptionAndSharesALink()
    {
        OpenLogo(0);
        Do($"type editText_Answer {Answer(0, 0)}", "tap button_checkAnswer", "ok");

        var screen = Do("tap logo1");
        Assert.Contains($"textView_answeredTitle TextView \"{Answer(0, 0)}\"", screen);
        // A solved logo hides the answer field and shows its title and a non-empty description
        // instead.
        Assert.Contains("editText_Answer EditText \"\" gone", screen);
        Assert.Matches("textView_answeredContent TextView \"[^\"]+\"", screen);
        Assert.Contains("opened: chooser \"Share\": SEND text/plain TEXT=Can you guess this logo? http://www.logoshare.example/Media/Default/LogoQuiz/Win8Share/0/0-0.png",
            Do("tap button_share"));
    }

    [Fact]
    public void TabletKeysTypeAtTheCaretBackspaceRemovesAndDeleteClears()
    {
        OpenLogo(0, tablet: true);

        // The tablet's key buttons append to the text, and each button_qbutton tap removes one
        // character from the end.
        Assert.Contains("editText_Answer EditText \"Q&1 \"", Do("tap button_a", "tap button_minus", "tap button_one", "tap button_space"));
        Assert.Contains("editText_Answer EditText \"Q&\"", Do("tap button_qbutton", "tap button_qbutton"));
        Assert.Contains("editText_Answer EditText \"\"", Do("tap imageDeleteAnswer"));
    }

    [Fact]
    public void VolumeKeysInTheAnswerFieldAdjustTheMusicVolume()
    {
        OpenLogo(0);

        // Each volume key moves the music stream one step out of 15 and shows the panel.
        Assert.EndsWith("volume: Music 9/15 (panel shown)\n", Do("key editText_Answer volume_up"));
        Assert.EndsWith("volume: Music 8/15 (panel shown)\n", Do("key editText_Answer volume_down"));
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        OpenLogo(1);
        Do("tap button_showHint", "ok", "back");
        Solve(0, 0);
        Do("back", "back");

        var screen = Restart();
        // Hint 1 on the second logo cost 10 and the solve gave 5, so 50 minus 10 plus 5 gives 45.
        Assert.Contains("txtCoins TextView \"45\"", screen);
        Assert.Contains("(1 of 210)", Line(screen, "btnLevels"));
        // The opened hint is stored as well, so the reopened second logo still shows it active.
        Assert.Contains("drawable hint_bgActive", Line(Do("tap btnLevels", "tap ImageLevelSelect1", "tap logo2"), "button_showHint"));
    }

    [Theory]
    [InlineData(" nIKe ", Logo.CorrectEntered.Correct)]
    [InlineData("Swoosh Co", Logo.CorrectEntered.Correct)]
    [InlineData("Nik", Logo.CorrectEntered.Almost)]
    [InlineData("Mike", Logo.CorrectEntered.Almost)]
    [InlineData("Nkie", Logo.CorrectEntered.False)]
    [InlineData("", Logo.CorrectEntered.False)]
    public void AnEntryIsCorrectAlmostOrFalse(string entered, Logo.CorrectEntered expected)
    {
        // Case and surrounding spaces are ignored and any listed title counts; one letter dropped
        // or changed is almost, while two swapped letters or an empty entry are false.
        Assert.Equal(expected, new Logo { Titles = new[] { "Nike", "Swoosh Co" } }.IsTitleCorrect(entered));
    }
}
