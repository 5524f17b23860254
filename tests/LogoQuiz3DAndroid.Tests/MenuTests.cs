/*
 * Drives the start menu on a fresh data folder, where a new player has 0 of 210 logos in each pack
 * and 50 coins. The tests cover links and incentive buttons that open their pages, incentives that
 * add 20 coins only once, and sound and reset choices that survive Restart. Some buttons act
 * differently on a tablet, which Start(true) builds.
 */
namespace LogoQuiz3DAndroid.Tests;

public class MenuTests : DeviceTest
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void StartShowsBothPacksCountsAndTheCoins(bool tablet)
    {
        var screen = Start(tablet);

        Assert.Contains("btnLevels Button \"Levels \\n(0 of 210)\"", screen);
        Assert.Contains("btnLevels2 Button \"Level pack 2 \\n(0 of 210)\"", screen);
        Assert.Contains("txtCoins TextView \"50\"", screen);
        // btnGalvalio must appear on the tablet and be absent on the phone.
        Assert.Equal(tablet, screen.Contains("btnGalvalio Button"));
    }

    [Fact]
    public void LinksOpenTheirPages()
    {
        Start();

        Assert.Contains("opened: VIEW https://social.example/logoquiz", Do("tap btnFacebook"));
        Assert.Contains("opened: VIEW http://www.quizstudio.example\n", Do("tap btnGalvalioWebsite"));
        Assert.Contains("opened: VIEW https://microblog.example/quizstudio", Do("tap btnTwitter"));
        Assert.Contains("opened: VIEW http://www.quizstudio.example/privacypolicy", Do("tap btnPrivacy"));
    }

    [Fact]
    public void LikeAndRateGiveTheirRewardOnceAndOpenTheirPages()
    {
        Start();

        // Each incentive is worth 20 coins: 50 becomes 70 on the first like, a second like leaves
        // 70, and 90 after two rate taps is one more reward of 20.
        var liked = Do("tap btnFacebookIncentivized");
        Assert.Contains("opened: VIEW https://social.example/logoquiz", liked);
        Assert.Contains("txtCoins TextView \"70\"", liked);
        Assert.Contains("txtCoins TextView \"70\"", Do("tap btnFacebookIncentivized"));
        var rated = Do("tap btnRateIncentivized");
        Assert.Contains("opened: VIEW market://details?id=com.quizstudio.logoquiz3d", rated);
        Assert.Contains("txtCoins TextView \"90\"", Do("tap btnRateIncentivized"));
    }

    [Fact]
    public void SoundOffIsKeptAcrossARestart()
    {
        Start();
        Assert.Contains("btnSoundButton Button \"Sound: off\"", Do("tap btnSoundButton"));

        var screen = Restart();

        Assert.Contains("btnSoundButton Button \"Sound: off\"", screen);
        // With sound off, opening the levels prints no sound line.
        Assert.DoesNotContain("sound:", Do("tap btnLevels"));
    }

    [Fact]
    public void HowToPlayIsAScreenOnThePhoneAndAMessageOnTheTablet()
    {
        Start();
        Assert.Contains("== How to play ==", Do("tap btnHowToPlay"));
        // The phone device is closed before the tablet device is started on the same data folder.
        Device.Close();

        Start(tablet: true);
        Assert.Contains("[dialog] How to play", Do("tap btnHowToPlay"));
        Assert.Contains("[dialog] Info", Do("ok", "tap btnGalvalio"));
    }

    [Fact]
    public void PackTwoShowsTheGetThePackMessageOnPhoneAndTablet()
    {
        Start();
        Assert.Contains("[dialog] Level pack 2\n  Get the full version", Do("tap btnLevels2"));
        Device.Close();

        Start(tablet: true);
        Assert.Contains("[dialog] Level pack 2", Do("tap logotypeImage2"));
        // After the dialog is dismissed, logotypeImage opens the level select on the tablet.
        Assert.Contains("== Level Select ==", Do("ok", "tap logotypeImage"));
    }

    [Fact]
    public void ResetStartsProgressAndCoinsOverAfterTheConfirmation()
    {
        Start();
        Do("tap btnLevels", "tap ImageLevelSelect1");
        Solve(0, 0);
        Do("back", "back");

        // One solved logo left 55 coins, and cancelling the reset keeps them.
        Assert.Contains("txtCoins TextView \"55\"", Do("tap btnReset", "cancel"));
        var screen = Do("tap btnReset", "ok");
        Assert.Contains("[dialog] \n  All progress has been reset.", screen);
        // Line limits the check to btnLevels, since btnLevels2 also reads (0 of 210).
        Assert.Contains("(0 of 210)", Line(screen, "btnLevels"));
        // Restart showing 50 proves the reset was saved and not just displayed.
        Assert.Contains("txtCoins TextView \"50\"", Restart());
    }
}
