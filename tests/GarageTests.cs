/*
 * Drives the garage scene through scripted clicks, key presses, slider moves and waits, then
 * checks money, stored prefs, shown panels and the car on display. Balances chain from a 5500$
 * start: the first car costs 4000$ and leaves 1500$, and part and paint prices come off that.
 * Tuning walks the menus to one stage of one part. The Garage property looks its script up by
 * object name on each use, so it always reads the scene that is loaded now.
 */
using UnityEngine;
using Xunit;

public class GarageTests : Game
{
    static Garage Garage => GameObject.Find("Garage").GetComponent<Garage>();

    /// <summary>
    /// Opens the tuning shop, then performance, then the named part and the given stage, and waits
    /// 0.02 s before the test reads the dialog.
    /// </summary>
    static void Tuning(string part, int stage) =>
        Do("click Garage GoTuningShop", "click Garage GoPerformance", "click Garage Go" + part, "click Garage GoStage " + stage, "wait 0.02");

    [Fact]
    public void FirstStartGrantsMoneyOnceAndShowsLevelCarAndAds()
    {
        Do("wait 0.1");
        Assert.Equal("5500$", Text("Bank"));
        Assert.Equal("1", Text("LVL"));
        Assert.Equal("EXP: 0/1000", Text("Exp"));
        Assert.Contains("Appodeal: set up for ad types 3", Output.ToString());
        BuyFirstCar();
        Assert.Equal("Kaze", Text("CarName"));
        Assert.Equal("300HP", Text("HP"));
        ToRace();
        // The stored level and experience are changed during the race, so the garage must read
        // them again on return. Money stays at 1500$, which is 5500$ less the 4000$ car, so the
        // starting grant is not paid a second time.
        PlayerPrefs.SetInt("Level", 25);
        PlayerPrefs.SetInt("Exp", 120);
        Do("click Race Garage", "wait 0.1");
        Assert.Equal("1500$", Text("Bank"));
        Assert.Equal("3", Text("LVL"));
        Assert.Equal("EXP: 120/3000", Text("Exp"));
    }

    [Fact]
    public void CarShopBuysTheCarOnDisplayAndLeavingBringsTheChosenOneBack()
    {
        // At 0.5 s the loading screen is still up and by 1.1 s it is gone, which is why later
        // steps wait 1.1 s after each car change.
        Do("click Garage GoCarShop", "wait 0.5");
        Assert.True(Shown("Loading"));
        Do("wait 0.6");
        Assert.False(Shown("Loading"));
        Assert.Equal("Kaze", Car.name);
        Do("click Garage BuyCar");
        Assert.Equal("BUY THIS CAR?", Text("text"));
        Assert.Equal("4000$", Text("Price"));
        // BuyCarNow pays 4000$ of 5500$, leaving 1500$, and stores 1 as the chosen car. Pressing
        // BuyCar a second time then offers to drive that car.
        Do("click Garage BuyCarNow", "click Garage BuyCar");
        Assert.Equal(1500, Money);
        Assert.Equal(1, PlayerPrefs.GetInt("Car"));
        Assert.Equal("DRIVE THIS CAR?", Text("text"));
        Assert.Equal("OWNED", Text("Price"));
        Do("click Garage Next", "wait 1.1");
        Assert.Equal("Raiden", Car.name);
        // Browsing must replace the car on display, so exactly one object carries the Player tag.
        Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
        Do("click Garage Next", "click Garage Next", "wait 1.1");
        Assert.Equal("Shogun", Car.name);
        // Back leaves the shop and brings back the owned Kaze, not the Shogun on display.
        Do("click Garage Back", "wait 1.1");
        Assert.Equal("Kaze", Car.name);
        Assert.True(Shown("MenuTab"));
    }

    [Fact]
    public void TooDearCarLeavesTheMoneyAndALockedCarCantBeBought()
    {
        // The second car costs more than the 5500$ start, so BuyCarNow changes neither the money
        // nor the stored ownership and choice.
        Do("click Garage GoCarShop", "wait 1.1", "click Garage Next", "wait 1.1", "click Garage BuyCar", "click Garage BuyCarNow");
        Assert.Equal(5500, Money);
        Assert.Equal(0, PlayerPrefs.GetInt("Raiden"));
        Assert.Equal(0, PlayerPrefs.GetInt("Car"));
        Do("click Garage Next", "wait 1.1", "click Garage BuyCar");
        // The third car is locked until level 2, so BuyCar shows a message instead of the dialog.
        // After the stored level is raised, leaving the car and coming back removes the lock.
        Assert.Equal("UNLOCK AT 2 LEVEL", Text("Text"));
        Assert.False(Shown("CarDialog"));
        PlayerPrefs.SetInt("Level", 10);
        Do("click Garage Prev", "wait 1.1", "click Garage Next", "wait 1.1");
        Assert.False(Shown("Lock"));
    }

    [Fact]
    public void TuningTakesThePriceAndInstallsTheGain()
    {
        BuyFirstCar();
        Tuning("Turbocharger", 1);
        Assert.Equal("BUY THIS PART?", Text("text"));
        // Stage 1 turbo costs 566$ for +21HP, so after buying it the car shows 300 + 21 = 321HP
        // and 1500 - 566 = 934$ remain.
        Assert.Equal("566$", Text("PriceText"));
        Assert.Equal("+ 21HP", Text("UpHP"));
        Do("click Garage BuyPart", "wait 0.04");
        Assert.Equal(1500 - 566, Money);
        Assert.Equal("321HP", Text("HP"));
        Do("click Garage Back", "click Garage Back", "click Garage Back");
        Tuning("Nitrous", 1);
        Do("click Garage BuyPart");
        ToRace();
        // Nitrous stage 1 is checked only in the race, where the car has NitroPower 20 and Nitrolb
        // 5.
        Assert.Equal(20, Car.NitroPower);
        Assert.Equal(5, Car.Nitrolb);
    }

    [Fact]
    public void BoughtStageInstallsAgainForFreeAndReplacesTheGain()
    {
        BuyFirstCar();
        Tuning("Pistons", 1);
        Do("click Garage BuyPart", "click Garage GoStage 2", "click Garage BuyPart");
        // Piston stages 1 and 2 cost 226$ and 453$, and each is paid once.
        Assert.Equal(1500 - 226 - 453, Money);
        Do("click Garage GoStage 1");
        Assert.Equal("INSTALL THIS PART?", Text("text"));
        Assert.Equal("OWNED", Text("PriceText"));
        Do("click Garage BuyPart", "wait 0.04");
        Assert.Equal(1500 - 226 - 453, Money);
        // Reinstalling the owned stage 1 is free, and its gain replaces that of stage 2, giving
        // 305HP.
        Assert.Equal("305HP", Text("HP"));
    }

    [Fact]
    public void PaintPreviewsThenSavesForMoneyOrIsRestoredOnBack()
    {
        BuyFirstCar();
        var body = Car.BodyColor;
        Do("click Garage GoTuningShop", "click Garage GoPaint", "click Garage GoPaintBody", "wait 0.02", "slide Hs 120", "slide Ss 0.5");
        // Hue 120 at saturation 0.5 shows at once as (0.5, 1, 0.5) on the body.
        Assert.Equal(new Color(0.5f, 1, 0.5f), body.color);
        Do("click Garage Back", "click Garage GoPaintRims", "wait 0.02");
        // Leaving without saving restores white, and the next paint tab starts at saturation 1.
        // That is why hue 240 later saves as pure blue (0, 0, 1), for 100$ (1500 falls to 1400).
        Assert.Equal(new Color(1, 1, 1), body.color);
        Assert.Equal(1, Garage.S);
        Do("click Garage Back", "click Garage GoPaintBody", "wait 0.02", "slide Hs 240", "click Garage SavePaint");
        Assert.Equal(1400, Money);
        Do("click Garage Back", "wait 0.02");
        ToRace();
        Assert.Equal(new Color(0, 0, 1), Car.BodyColor.color);
    }

    [Fact]
    public void EngineSwapShowsTheStockEngineAndScrolls()
    {
        BuyFirstCar();
        Do("click Garage GoTuningShop", "click Garage GoPerformance", "click Garage GoEngineSwap", "wait 0.02");
        Assert.Equal("STOCK I4 2.0 300HP", Text("StockEngine"));
        Do("scroll 2");
        Assert.Equal(-40, Garage.EngineList.anchoredPosition.y);
    }

    [Fact]
    public void BackClimbsOneLevelAndClosesADialogFirst()
    {
        BuyFirstCar();
        Tuning("Exhaust", 1);
        Do("click Garage Back", "wait 0.02");
        Assert.False(Shown("BuyDialog"));
        Assert.True(Shown("StagesTab"));
        Do("click Garage Back", "wait 0.02");
        Assert.True(Shown("PerformanceTab"));
        // The O button acts as Back here, leaving performance for the tuning shop.
        Do("press O", "wait 0.02", "release O", "wait 0.02");
        Assert.True(Shown("TuningShopTab"));
        Do("click Garage Back", "wait 0.02");
        Assert.True(Shown("MenuTab"));
    }

    [Fact]
    public void GamepadCursorPressesTheButtonUnderItAndRampsThePaint()
    {
        BuyFirstCar();
        Do("joystick Pad", "axis Vertical 1", "wait 0.1", "axis Vertical 0", "axis Horizontal 1", "wait 0.26", "axis Horizontal 0");
        Assert.True(Shown("Cursor"));
        Do("press X", "wait 0.02", "release X", "wait 0.02");
        Assert.True(Shown("CarShopTab"));
        Do("click Garage Back", "click Garage GoTuningShop", "click Garage GoPaint", "click Garage GoPaintBody");
        // On the paint tab, holding Triangle and O moves the hue and saturation sliders. The tab
        // stays shown, so here O does not act as Back.
        Do("press Triangle", "wait 0.2", "release Triangle", "press O", "wait 0.06", "release O", "wait 0.02");
        Assert.Equal(10, Garage.Hs.value);
        Assert.Equal(0.02f, Garage.Ss.value, 3);
        Assert.True(Shown("PaintBodyTab"));
    }

    [Fact]
    public void AfterTwentySecondsTheGarageAsksForARatingAndShowsAnAd()
    {
        BuyFirstCar();
        Assert.DoesNotContain("showing", Output.ToString());
        ToRace();
        // The earlier setup plus 16 s passes twenty seconds, so the return to the garage shows an
        // ad of type 2.
        Do("wait 16", "click Race Garage", "wait 0.1");
        Assert.Contains("Appodeal: showing an ad of type 2", Output.ToString());
        // Later postpones the rating, so the next return asks again. RateGame opens the store
        // page, after which the tab no longer appears.
        Do("click Garage Later", "click Garage Race", "wait 0.1", "click Race Garage", "wait 0.1");
        Assert.True(Shown("RateGameTab"));
        Do("click Garage RateGame", "click Garage Race", "wait 0.1", "click Race Garage", "wait 0.1");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.garagegame", Output.ToString());
        Assert.False(Shown("RateGameTab"));
    }

    [Fact]
    public void RaceNeedsAnOwnedCarAndExitQuits()
    {
        // Without an owned car, Race leaves the Garage level loaded.
        Do("wait 0.1", "click Garage Race", "wait 0.02");
        Assert.Equal("Garage", Application.loadedLevelName);
        BuyFirstCar();
        Do("click Garage Race", "wait 0.02");
        Assert.Equal("JapanHighway1", Application.loadedLevelName);
        Do("click Race Garage", "wait 0.02", "click Garage Exit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void CarOnDisplayTurnsOnTheTurntableWithFrontWheelsTurnedAndStaysPut()
    {
        BuyFirstCar();
        Do("wait 1");
        // After one second the turntable is at 10 to 12 degrees and the front-left wheel is turned
        // 20 degrees. No drive torque is applied and the car has not moved along z.
        Assert.InRange(GameObject.Find("Turntable").transform.localEulerAngles.y, 10, 12);
        Assert.Equal(20, Car.transform.Find("FL/Wheel").localEulerAngles.y, 2);
        Assert.Equal(0, Car.RR.motorTorque);
        Assert.Equal(0, Car.transform.position.z);
        Assert.False(float.IsNaN(Car.GetComponent<AudioSource>().pitch));
    }
}
