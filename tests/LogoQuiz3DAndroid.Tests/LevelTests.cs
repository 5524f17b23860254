/*
 * Walks the level-select and level screens: the second level stays locked until enough logos of
 * the first are solved, the pager and its radio buttons stay in step, and a level keeps its solved
 * marks and scroll offset after a logo is opened.
 */
namespace LogoQuiz3DAndroid.Tests;

public class LevelTests : DeviceTest
{
    [Fact]
    public void ALockedLevelStaysShutUntilItsPackHasNeededSolvedLogos()
    {
        Start();
        var select = Do("tap btnLevels");
        Assert.Contains("Level2Text TextView \"Solve 20 more logos to open\"", select);
        Assert.Contains("sound: failed", Do("tap ImageLevelSelect2"));

        Do("tap ImageLevelSelect1");
        // Twenty solved logos meet the "Solve 20 more" condition shown before.
        for (int logo = 0; logo < 20; logo++)
        {
            Solve(0, logo);
        }

        select = Do("back");
        Assert.Contains("Level1Text TextView \"20 of 35 solved\"", select);
        Assert.Contains("ImageLevelSelect2 ImageView image star", select);
        Assert.Contains("== Level: Level 2 ==", Do("tap ImageLevelSelect2"));
    }

    [Fact]
    public void PagerAndRadioButtonsFollowEachOther()
    {
        Start();
        Do("tap btnLevels");

        var screen = Do("tap radioLevels3");
        // Pages are 1080 wide, so the third radio button, page index 2, scrolls to 2160, and a
        // left swipe moves one page on to 3240.
        Assert.Contains("HorizontalPagerRef HorizontalPager scroll 2160,0", screen);
        screen = Do("swipe HorizontalPagerRef left");
        Assert.Contains("HorizontalPagerRef HorizontalPager scroll 3240,0", screen);
        Assert.Contains("radioLevels4 RadioButton \"4\" checked", screen);
        Assert.Contains("radioLevels3 RadioButton \"3\" checked", Do("swipe HorizontalPagerRef right"));
    }

    [Fact]
    public void TheLevelShowsSolvedMarksAndKeepsItsScrollPosition()
    {
        Start();
        Do("tap btnLevels", "tap ImageLevelSelect1");
        var level = Solve(0, 1);
        // Solve(0, 1) solves the second logo, so only logoActive2 loses the invisible flag.
        Assert.Contains("logoActive1 ImageView invisible", level);
        Assert.Contains("logoActive2 ImageView\n", level);
        Assert.Contains("logo35 ImageView image Logos/levels/0/35.png", level);

        Do("swipe scrollView left", "tap logo20");
        // One left swipe scrolls the level by 1080, and that offset is still there after the logo
        // is closed.
        Assert.Contains("scrollView HorizontalScrollView scroll 1080,0", Do("back"));
    }
}
