/*
 * Checks the store with purchases refused by default, then answered as paid after
 * Device.AnswerPurchasesPaid.
 */
namespace LogoQuiz3DAndroid.Tests;

public class StoreTests : DeviceTest
{
    [Fact]
    public void APurchaseIsRefusedAndNothingChanges()
    {
        Start();
        Do("tap btnStore");

        var screen = Do("tap btnBuyFullVersion");
        Assert.Contains("[dialog] Store\n  The purchase did not go through.", screen);
        // A refused purchase leaves the coins at 50 and pack two still behind its message, and a
        // logo's store button opens the same store.
        Assert.Contains("txtStoreCoins TextView \"50\"", Do("ok", "tap btnBuyCoins", "ok"));
        Assert.Contains("[dialog] Level pack 2", Do("back", "tap btnLevels2"));
        Assert.Contains("[dialog] Store", Do("ok", "tap btnLevels", "tap ImageLevelSelect1", "tap logo1", "tap button_store", "tap btnBuyCoins"));
    }

    [Fact]
    public void APaidFullVersionOpensPackTwoAndDoublesTheCoinsOfAnAnswer()
    {
        Start();
        Device.AnswerPurchasesPaid();

        // Once the purchases are paid, the store shows 550 coins and pack two opens its level
        // select.
        Assert.Contains("txtStoreCoins TextView \"550\"", Do("tap btnStore", "tap btnBuyFullVersion", "ok", "tap btnBuyCoins"));
        Assert.Contains("== Level Select ==", Do("ok", "back", "tap btnLevels2"));
        Do("tap ImageLevelSelect1");
        Do("tap logo1", $"type editText_Answer {Answer(6, 0)}", "tap button_checkAnswer", "ok");
        // The answer gives 10 coins, twice the 5 it gives without the full version.
        Assert.Contains("txtCoins TextView \"560\"", Do("back", "back"));
    }
}
