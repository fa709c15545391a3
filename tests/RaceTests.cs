/*
 * Races the player's car against the bot on the highway level and checks driving, gears, nitro,
 * sound, HUD, camera, crashes and payouts. Buy installs stage 1 of a part before the race, and
 * SwerveIntoTheCop is a timed input script that reaches the cop at speed. Times count from the
 * Race click, and the car holds at the start for about four seconds. Money sums start from the
 * 1500$ left after the first car.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : Game
{
    static float Pitch => Car.GetComponent<AudioSource>().pitch;

    /// <summary>
    /// Buys stage 1 of a part, then presses Back four times, from the dialog up through stages,
    /// performance and tuning shop to the menu.
    /// </summary>
    static void Buy(string part) => Do("click Garage GoTuningShop", "click Garage GoPerformance", "click Garage Go" + part,
        "click Garage GoStage 1", "click Garage BuyPart", "click Garage Back", "click Garage Back", "click Garage Back", "click Garage Back");

    /// <summary>Up to speed in the third gear, then a swerve into the cop's lane.</summary>
    static void SwerveIntoTheCop() =>
        Do("press W", "wait 1.92", "press LeftShift", "wait 0.02", "release LeftShift", "wait 2.62", "press LeftShift", "wait 0.02",
            "release LeftShift", "wait 1", "press LeftArrow", "wait 0.4", "release LeftArrow", "press RightArrow", "wait 0.4",
            "release RightArrow", "wait 2");

    [Fact]
    public void CarHoldsAtTheStartThenDrivesShiftsSteersAndUsesNitro()
    {
        BuyFirstCar();
        Buy("Nitrous");
        Buy("Turbocharger");
        // At 3.5 s the car is still held and the throttle only revs the engine (pitch above 0.5).
        // By 5 s it is moving faster than 20.
        Do("click Garage Race", "press W", "wait 3.5");
        Assert.Equal(0, Car.Speed);
        Assert.True(Pitch > 0.5f);
        Do("wait 1.5");
        Assert.True(Car.Speed > 20);
        Assert.True(Car.Boost.GetComponent<AudioSource>().volume > 0.05f);
        // LeftShift shifts up and LeftControl shifts down, so the gear shows 2 and then 1. The up
        // shift plays the blow-off sound.
        Do("press LeftShift", "wait 0.02", "release LeftShift", "wait 0.4");
        Assert.Equal("2", Text("Gear"));
        Assert.True(Car.BOV.GetComponent<AudioSource>().isPlaying);
        Do("press LeftAlt", "wait 0.5", "release LeftAlt", "wait 0.02");
        // Half a second on LeftAlt burns nitro from 5 to about 4.2.
        Assert.InRange(Car.Nitrolb, 4.1f, 4.3f);
        Do("press LeftControl", "wait 0.02", "release LeftControl", "wait 0.2");
        Assert.Equal("1", Text("Gear"));
        // LeftArrow turns the front wheels to a negative angle, the steering wheel past 180
        // degrees and the camera, and it moves the car toward negative x.
        Do("press LeftArrow", "wait 0.2");
        Assert.True(Car.FL.steerAngle < 0);
        Assert.True(Car.SteerWheel.transform.localEulerAngles.z > 180);
        Assert.True(Car.transform.position.x < 0);
        Assert.NotEqual(Quaternion.identity, Car.MainCam.transform.localRotation);
    }

    [Fact]
    public void TheLimiterHoldsTheRevsAndBrakingAtRestReverses()
    {
        BuyFirstCar();
        ToRace();
        Do("press W", "wait 3");
        // On the first-gear limiter the pitch settles at 0.97, the speed stays between 42 and 55,
        // and the shift light is red.
        Assert.Equal(0.97f, Pitch, 3);
        Assert.InRange(Car.Speed, 42, 55);
        Assert.Equal(new Color(1, 0, 0), Car.Shifter.color);
        // Braking from rest turns into reverse, so z velocity goes below -1. After S is released
        // the brake clears and the car does not speed up.
        Do("release W", "press S", "wait 4");
        Assert.True(Car.Reverse);
        Assert.True(Car.GetComponent<Rigidbody>().velocity.z < -1);
        Do("release S", "wait 0.02");
        Assert.False(Car.Brake);
        var speed = Car.Speed;
        Do("wait 1");
        Assert.True(Car.Speed <= speed);
    }

    [Fact]
    public void BotIsPaintedTakesThePlayersPowerFollowsTheWayAndBrakesAfterTheFinish()
    {
        BuyFirstCar();
        Buy("Nitrous");
        Do("click Garage Race", "wait 0.5");
        var bot = Bot;
        // The first shell and rim materials carry the bot's chosen colours, and exactly one of
        // Neon and Shadow is on.
        var shell = bot.BodyMesh.transform.GetChild(0).GetComponent<Renderer>();
        Assert.Equal(bot.BodyColor.color, shell.materials[0].color);
        Assert.Equal(bot.RimColor.color, bot.RimPaints[0].materials[0].color);
        Assert.NotEqual(bot.Neon.activeSelf, bot.Shadow.activeSelf);
        Assert.Equal(Car.DriveWheelsFR, bot.DriveWheelsFR);
        // The bot copies the player's drive layout, and its top gear stays between 380 and 404.
        Assert.InRange(bot.Gears[5], 390 - 10, 390 + 14);
        Do("wait 3.4");
        // Like the player, the bot is held: still in gear index 0 with Nitrolb 3 at 3.9 s, and
        // moving by 4.5 s.
        Assert.False(bot.Started);
        Assert.Equal(0, bot.GearIndex);
        Assert.Equal(3, bot.Nitrolb);
        Do("wait 0.6");
        Assert.True(bot.Started);
        Do("wait 10");
        // Ten seconds later it is between waypoints 3 and 20, above gear index 2, and in its lane
        // at x 4.
        Assert.InRange(bot.WayIndex, 3, 20);
        Assert.True(bot.GearIndex > 2);
        Assert.Equal(4, bot.transform.position.x, 1);
        Do("wait 20");
        Assert.False(bot.Started);
        // After twenty more seconds it has crossed the finish and stopped between z 1903 and 1955.
        Assert.Equal(0, bot.Speed);
        Assert.InRange(bot.transform.position.z, 1903, 1955);
        var decal = bot.DecalsObj[0].GetComponent<Renderer>();
        var (tint, vinyl) = (decal.sharedMaterials[0].color, decal.sharedMaterials[0].mainTexture);
        // Three respawns must leave the decal's shared colour and texture as they were.
        for (int i = 0; i < 3; i++)
            Do("click BotSpawn SpawnCar", "wait 0.02");
        Assert.Equal(tint, decal.sharedMaterials[0].color);
        Assert.Same(vinyl, decal.sharedMaterials[0].mainTexture);
    }

    [Fact]
    public void BotCrashingAbove125IsSetLooseAndTheCopPlaysItsCrash()
    {
        BuyFirstCar();
        ToRace();
        var bot = Bot;
        // With the bot placed at (-4, 0, 195) and moving at 130, it crashes above 125. Its
        // constraints clear, it stops racing, the cop's crash sound plays, and a crash effect
        // appears that is gone a second later.
        bot.transform.position = new Vector3(-4, 0, 195);
        bot.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 130);
        Do("wait 0.1");
        Assert.Equal(RigidbodyConstraints.None, bot.GetComponent<Rigidbody>().constraints);
        Assert.False(bot.Started);
        Assert.True(GameObject.FindGameObjectWithTag("Cop").GetComponent<Cop>().CrashSound.isPlaying);
        Assert.True(Shown("CrashFX(Clone)"));
        Do("wait 1");
        Assert.False(Shown("CrashFX(Clone)"));
    }

    [Fact]
    public void WinningPaysThePrizeAndExperienceAndLevelsUp()
    {
        BuyFirstCar();
        Buy("Turbocharger");
        Buy("Nitrous");
        PlayerPrefs.SetInt("Exp", 900);
        Do("click Garage Race", "wait 4");
        var prize = GameObject.Find("Race").GetComponent<Race>().Prize;
        // The prize lies between 250 and 349. It is read before the finish so that the texts can
        // be compared with it.
        Assert.InRange(prize, 250, 349);
        DriveToFinish();
        Assert.Equal("FINISH! YOU WIN!", Text("FinishText"));
        Assert.Equal("+ " + prize + "$", Text("PrizeText"));
        Assert.StartsWith("RACE TIME ---------------- 2", Text("TimeText"));
        // The balance is 1500 less 566 for turbo and 510 for nitrous, plus the prize. The later
        // wait checks that the prize is not paid twice.
        Assert.Equal(1500 - 566 - 510 + prize, Money);
        // From 900 experience, the win leaves stored level 10 and experience 0.
        Assert.Equal(10, PlayerPrefs.GetInt("Level"));
        Assert.Equal(0, PlayerPrefs.GetInt("Exp"));
        Do("wait 1");
        Assert.Equal(1500 - 566 - 510 + prize, Money);
        // Slowly over the line, far ahead: the car halts short of the end and the bot passes it later.
        Do("click Race Restart", "wait 4.3");
        Car.transform.position = new Vector3(0, 0, 1895);
        Do("wait 30");
        Assert.True(Car.transform.position.z < 1930);
        Assert.True(Bot.transform.position.z > Car.transform.position.z);
        Assert.Equal("FINISH! YOU WIN!", Text("FinishText"));
    }

    [Fact]
    public void BotAheadAtTheFinishLosesTheRace()
    {
        BuyFirstCar();
        ToRace();
        // Waiting 8 s lets the bot get away, so the player loses and is paid nothing.
        Do("wait 8");
        DriveToFinish();
        Assert.Equal("YOU LOSE!", Text("FinishText"));
        Assert.Equal("", Text("PrizeText"));
        Assert.Equal(1500, Money);
    }

    [Fact]
    public void HintsShowThenPauseSilencesAndTheMenusRestartOrLeave()
    {
        BuyFirstCar();
        Do("click Garage Race", "wait 1");
        Assert.True(Shown("Hints"));
        Do("wait 1.2");
        Assert.False(Shown("Hints"));
        Do("press Escape", "wait 0.02", "release Escape", "wait 0.02");
        Assert.True(Shown("PauseMenu"));
        // Pause mutes all sound and JoystickStart restores it. In the pause menu O restarts the
        // race at z 0 with hints shown again, and X returns to the garage.
        Assert.Equal(0, AudioListener.volume);
        Do("press JoystickStart", "wait 0.02", "release JoystickStart", "wait 0.02");
        Assert.True(Shown("RaceUI"));
        Assert.Equal(1, AudioListener.volume);
        Do("press Escape", "wait 0.02", "release Escape", "wait 0.02", "press O", "wait 0.1", "release O");
        Assert.Equal(0, Car.transform.position.z);
        Assert.True(Shown("Hints"));
        Do("press Escape", "wait 0.02", "release Escape", "wait 0.02", "press X", "wait 0.04", "release X");
        Assert.Equal("Garage", Application.loadedLevelName);
    }

    [Fact]
    public void HudNeedlesAndMapFollowTheCars()
    {
        BuyFirstCar();
        ToRace();
        Do("press W", "wait 2");
        var hud = GameObject.Find("HUD").GetComponent<HUD>();
        // After 2 s the speed needle sits at 116 - speed / 1.45 for a speed of 40 to 50. The rev
        // needle sits at 116 - 230 × rev fraction, wrapped past 360, for a fraction of 0.9 to
        // 0.98.
        Assert.InRange(hud.SpeedShower.localEulerAngles.z, 116 - 50 / 1.45f, 116 - 40 / 1.45f);
        Assert.InRange(hud.RPMShower.localEulerAngles.z, 360 + 116 - 0.98f * 230, 360 + 116 - 0.9f * 230);
        Assert.Equal(174, hud.NitroShow.localEulerAngles.z, 2);
        // The map places each car at 13 + z / 4.42, so a car at z 442 is drawn at 113.
        Assert.Equal(13 + Car.transform.position.z / 4.42f, hud.MapCar2.anchoredPosition.x, 0);
        Assert.Equal(13 + Bot.transform.position.z / 4.42f, hud.MapCar1.anchoredPosition.x, 0);
    }

    [Fact]
    public void CopLightsFlashAndAHitAbove25EndsTheRaceWithACrash()
    {
        BuyFirstCar();
        ToRace();
        var cop = GameObject.FindGameObjectWithTag("Cop").GetComponent<Cop>();
        // Twelve samples taken 0.02 s apart must see the red light both on and off.
        var red = Enumerable.Range(0, 12).Select(_ => { Do("wait 0.02"); return cop.RedLight.activeSelf; }).ToList();
        Assert.Contains(true, red);
        Assert.Contains(false, red);
        // A first-gear swerve reaches the cop and leaves one crash effect. The car stops at z 195
        // to 195.7 without finishing, and it can then reverse away.
        Do("press W", "wait 1", "press LeftArrow", "wait 0.6", "release LeftArrow", "press RightArrow", "wait 0.56", "release RightArrow", "wait 12.5");
        Assert.Single(Engine.SceneObjects, o => o.name == "CrashFX(Clone)");
        Do("wait 2");
        Assert.InRange(Car.transform.position.z, 195, 195.7f);
        Assert.Equal(0, Car.Speed);
        Assert.False(Car.Finish);
        Assert.DoesNotContain(Engine.SceneObjects, o => o.name == "CrashFX(Clone)");
        Do("release W", "press S", "wait 2");
        Assert.True(Car.Reverse);
        Assert.True(Car.transform.position.z < 195);
        Do("release S", "click Race Restart", "wait 4.3");
        // The faster third-gear swerve hits hard enough to end the race as CRASHED.
        SwerveIntoTheCop();
        Assert.True(Car.Finish);
        Assert.Equal("CRASHED!", Text("FinishText"));
        Assert.True(Car.CrashSound.isPlaying);
        Do("click Race Restart", "wait 4.3");
        DriveToFinish();
        // After a full drive to the finish, no object carries the Cop tag.
        Assert.Null(GameObject.FindGameObjectWithTag("Cop"));
    }

    [Fact]
    public void AndroidTouchPanelDrivesAndTiltSteers()
    {
        // Starts the game with --android and seed 1, after which a touch panel is expected and no
        // hints are shown.
        Program.Start("--android", "--seed", "1");
        BuyFirstCar();
        Buy("Nitrous");
        ToRace();
        var panel = GameObject.Find("InputTab");
        Assert.NotNull(panel);
        Assert.True(panel.transform.Find("Nitro").gameObject.activeSelf);
        Assert.False(Shown("Hints"));
        Assert.Equal("Canvas", Car.GasUI.transform.parent.name);
        Assert.Equal(-111, Car.GasUI.GetComponent<RectTransform>().anchoredPosition.x);
        Do("click AndroidInput SetGas true", "wait 1.5", "click AndroidInput ShiftUp", "wait 0.4");
        Assert.True(Car.Speed > 20);
        Assert.Equal(1, Car.GearIndex);
        Do("tilt -0.5", "click AndroidInput SetNitro true", "wait 0.2");
        Assert.True(Car.FL.steerAngle < 0);
        Assert.True(Car.Nitrolb < 5);
        Do("click AndroidInput SetGas false", "click AndroidInput SetBrake true", "wait 0.5");
        Assert.True(Car.FL.brakeTorque > 0);
        var speed = Car.Speed;
        // Messages sent to the car object named Kaze drive the car just as the touch panel does.
        Do("click AndroidInput SetBrake false", "click Kaze SetGas true", "wait 1");
        Assert.True(Car.Speed > speed);
        speed = Car.Speed;
        Do("click Kaze SetGas false", "click Kaze SetBrake true", "wait 0.5");
        Assert.True(Car.Speed < speed - 10);
    }

    [Fact]
    public void NitroButtonStaysHiddenForACarWithoutNitrous()
    {
        Program.Start("--android", "--seed", "1");
        BuyFirstCar();
        ToRace();
        Assert.False(GameObject.Find("InputTab").transform.Find("Nitro").gameObject.activeSelf);
    }

    [Fact]
    public void OrbitCameraFollowsTheCarAndChangesItsAngle()
    {
        BuyFirstCar();
        ToRace();
        Do("press W", "wait 2");
        var camera = GameObject.Find("CameraRig").transform;
        var pivot = camera.parent;
        // The camera pivot stays within 1 unit of a point 1.4 ahead of the car, and the camera
        // sits 3 to 6 behind it. Up-axis y above 0.75 means a tilt under about 41 degrees.
        Assert.True(Vector3.Distance(pivot.position, Car.transform.position + Car.transform.forward * 1.4f) < 1);
        Assert.InRange(camera.localPosition.z, -6, -3);
        Assert.True((Car.MainCam.transform.rotation * Vector3.up).y > 0.75f);
        var angles = pivot.localEulerAngles;
        Do("wait 6");
        Assert.NotEqual(angles, pivot.localEulerAngles);
    }
}
