using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static game: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scenes from its commands; a script's exception fails the test.</summary>
public abstract class Game : IDisposable
{
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter Output = new StringWriter();

    protected Game()
    {
        Console.SetOut(Output);
        Program.Start("--seed", "1");
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.DoesNotContain("Exception", Output.ToString());
    }

    protected static void Do(params string[] lines)
    {
        foreach (var line in lines)
            Program.Do(line);
    }

    protected static string Text(string name) => GameObject.Find(name)?.GetComponent<Text>().text;
    protected static bool Shown(string name) => GameObject.Find(name) != null;
    protected static Car Car => GameObject.FindGameObjectWithTag("Player")?.GetComponent<Car>();
    protected static Bot Bot => GameObject.FindGameObjectWithTag("Bot")?.GetComponent<Bot>();
    protected static int Money => PlayerPrefs.GetInt("Greens");

    /// <summary>Opens the car shop on the first car, buys it and leaves the shop.</summary>
    protected static void BuyFirstCar() =>
        Do("click Garage GoCarShop", "wait 1.1", "click Garage BuyCarNow", "click Garage Back", "wait 0.1");

    /// <summary>From the garage to the race, past the 4 s start hold.</summary>
    protected static void ToRace() => Do("click Garage Race", "wait 4.3");

    /// <summary>Full throttle, shifting up near the red light and holding nitro from the third upshift, to the finish.</summary>
    protected static void DriveToFinish()
    {
        Do("press W");
        var waits = new[] { "1.92", "2.62", "2.86", "3.32", "3.74" };
        for (int i = 0; i < waits.Length; i++)
        {
            Do("wait " + waits[i], "press LeftShift", "wait 0.02", "release LeftShift");
            if (i == 2)
                Do("press LeftAlt");
        }
        Do("wait 14");
    }
}
