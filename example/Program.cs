// The example host: it plays the engine's part. It builds each scene's objects in code (blank
// placeholders for the art), registers the scenes, and plays them from commands on standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Starts the game once, then passes each line of standard input to Do until input ends or the
    /// game asks to quit.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(args);
        string line;
        // Engine.quit is checked before each read, so once Application.Quit sets it no further
        // line is consumed; the null that ReadLine returns at end of input also ends the loop.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Do(line);
    }

    /// <summary>Registers the scenes and loads the first; options --android and --seed N.</summary>
    public static void Start(params string[] args)
    {
        // Reset runs first because it puts the platform back to LinuxPlayer, so an --android flag
        // set before it would be lost.
        Engine.Reset();
        if (args.Contains("--android"))
            Application.platform = RuntimePlatform.Android;
        // IndexOf gives -1 when the option is absent, which leaves the generator's default
        // seeding; otherwise the next argument is the seed, so --seed 7 makes runs with the same
        // commands draw the same numbers.
        int seed = Array.IndexOf(args, "--seed");
        if (seed >= 0)
            UnityEngine.Random.InitState(int.Parse(args[seed + 1]));
        // Scenes take indices in the order they are added: Garage is 0 and JapanHighway1 is 1, so
        // Load(0) builds the garage at once, before any frame runs.
        Engine.AddScene("Garage", Garage);
        Engine.AddScene("JapanHighway1", Highway);
        Engine.Load(0);
    }

    /// <summary>
    /// Runs one command line: the first space-separated word is the command and the rest are its
    /// arguments.
    /// </summary>
    public static void Do(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines, and lines whose first word starts with #, are skipped without being echoed.
        if (w.Length == 0 || w[0].StartsWith("#"))
            return;
        Console.WriteLine("> " + line.Trim());
        // Invariant culture keeps a decimal point such as 0.5 readable on any locale.
        float Number(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            // Runs whole frames of 0.02 s: wait 1.5 gives 75 frames, while wait 0.01 rounds half
            // to even and runs none.
            case "wait": Engine.Run(Number(1)); break;
            // The name stays held until a matching release, so press Space followed by wait 1
            // holds it through all 50 frames.
            case "press": Input.Set(w[1], true); break;
            case "release": Input.Set(w[1], false); break;
            // A nonzero value overrides the keys for that axis, and axis Horizontal 0 hands the
            // axis back to the arrow and WASD keys.
            case "axis": Input.SetAxis(w[1], Number(2)); break;
            case "tilt": Input.acceleration = new Vector3(Number(1), 0, 0); break;
            case "joystick": Input.joysticks = new[] { w[1] }; break;
            // The scroll lasts exactly one frame: one frame runs while it is set, and then it
            // returns to zero so later frames see no scrolling.
            case "scroll":
                Input.mouseScrollDelta = new Vector2(0, Number(1));
                Engine.Frame();
                Input.mouseScrollDelta = default;
                break;
            case "click":
            case "slide":
                // Both commands find their target by name; click takes the method name from the
                // third word and passes the optional fourth word as the argument, or null when
                // there is none.
                var target = GameObject.Find(w[1]);
                if (target == null)
                    Console.WriteLine("no active object " + w[1]);
                else if (w[0] == "slide")
                    target.GetComponent<Slider>().value = Number(2);
                else
                    target.SendMessage(w[2], w.Length > 3 ? w[3] : null);
                break;
            case "screen": Screen(); break;
            default: Console.WriteLine("unknown command: " + w[0]); break;
        }
    }

    /// <summary>What a player would read: panels, texts and the player's car.</summary>
    static void Screen()
    {
        Console.WriteLine($"-- {Application.loadedLevelName}, {Time.time:F2} s");
        // Both scenes built here create a top-level object named Canvas, and this listing depends
        // on it.
        var canvas = GameObject.Find("Canvas").transform;
        // Lists the canvas's direct children that are switched on themselves and carry no Text; in
        // these scenes those are the panels and the Back button.
        Console.WriteLine("   shown: " + string.Join(" ", Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild)
            .Where(c => c.gameObject.activeSelf && c.GetComponent<Text>() == null).Select(c => c.name)));
        // Texts are listed from the whole scene at any depth, but only where they and all their
        // parents are active; SceneObjects leaves prefab objects out.
        foreach (var o in Engine.SceneObjects.Where(o => o.activeInHierarchy && o.GetComponent<Text>() != null))
            Console.WriteLine($"   {o.name}: {o.GetComponent<Text>().text}");
        // The printed gear is GearIndex + 1, so an index of 0 reads as gear 1.
        var car = GameObject.FindGameObjectWithTag("Player");
        if (car != null)
            Console.WriteLine($"   car: {car.name}, z {car.transform.position.z:F1}, speed {car.GetComponent<Car>().Speed}, gear {car.GetComponent<Car>().GearIndex + 1}");
    }

    /// <summary>
    /// Creates an object with the given components, hangs it under parent (at the root when parent
    /// is null) and places it relative to that parent.
    /// </summary>
    static GameObject Node(string name, GameObject parent, float x = 0, float y = 0, float z = 0, params Type[] types)
    {
        var o = new GameObject(name, types);
        o.transform.SetParent(parent?.transform);
        o.transform.localPosition = new Vector3(x, y, z);
        return o;
    }

    static GameObject Part(string name, GameObject parent, bool active, params Type[] types)
    {
        var o = Node(name, parent, 0, 0, 0, types);
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// Adds a RectTransform to the requested components, so every UI object has one; its z is
    /// always 0.
    /// </summary>
    static GameObject UI(string name, GameObject parent, float x = 0, float y = 0, params Type[] types) =>
        Node(name, parent, x, y, 0, types.Append(typeof(RectTransform)).ToArray());

    static Text Label(string name, GameObject parent) => UI(name, parent, 0, 0, typeof(Text)).GetComponent<Text>();

    /// <summary>
    /// The center is raised by centerY, so a box of height 1 with centerY 0.8 spans from 0.3 to 1.3
    /// above the object's origin.
    /// </summary>
    static BoxCollider Box(GameObject o, float x, float y, float z, float centerY = 0)
    {
        var box = o.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        box.center = new Vector3(0, centerY, 0);
        return box;
    }

    /// <summary>
    /// Counts the panels built so far, and each panel puts its buttons on the next row down, so it
    /// must be reset before a scene builds its panels.
    /// </summary>
    static int row;

    /// <summary>A panel whose buttons carry a BoxCollider named after the Garage method they call.</summary>
    static GameObject Panel(string name, GameObject parent, bool active, params string[] buttons)
    {
        var panel = UI(name, parent);
        panel.SetActive(active);
        // A panel without buttons also increments the count, so it still uses up a row.
        row++;
        for (int i = 0; i < buttons.Length; i++)
            Box(UI(buttons[i], panel, 100 + 130 * i, 40 * row), 120, 36, 1);
        return panel;
    }

    static Renderer Paintable(string name, GameObject parent, params Material[] materials)
    {
        var renderer = Node(name, parent, 0, 0, 0, typeof(Renderer)).GetComponent<Renderer>();
        renderer.sharedMaterials = materials;
        return renderer;
    }

    /// <summary>FL, FR, RL and RR, each with Collider, Smoke and Wheel; returns the wheels' renderers.</summary>
    static Renderer[] Wheels(GameObject car, Material rim)
    {
        // Front wheels sit at z 1.3 and rear wheels at -1.3, left at x -0.8 and right at 0.8, all
        // 0.34 up; every Wheel renderer shares the one rim material passed in.
        return new[] { ("FL", -0.8f, 1.3f), ("FR", 0.8f, 1.3f), ("RL", -0.8f, -1.3f), ("RR", 0.8f, -1.3f) }.Select(p =>
        {
            var wheel = Node(p.Item1, car, p.Item2, 0.34f, p.Item3);
            Node("Collider", wheel, 0, 0, 0, typeof(WheelCollider), typeof(AudioSource));
            Node("Smoke", wheel, 0, 0, 0, typeof(ParticleSystem));
            return Paintable("Wheel", wheel, rim);
        }).ToArray();
    }

    /// <summary>
    /// The base shared by player cars and bots is a rigidbody of mass 1200 whose rotation is
    /// frozen, plus an AudioSource, with the tag telling the two apart.
    /// </summary>
    static GameObject Body(string name, string tag)
    {
        var o = new GameObject(name, typeof(Rigidbody), typeof(AudioSource)) { tag = tag };
        o.GetComponent<Rigidbody>().mass = 1200;
        o.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        return o;
    }

    /// <summary>
    /// Each call makes a new crash-effect prefab; Cars makes one and gives it to all three cars.
    /// </summary>
    static GameObject CrashFX() => Engine.Prefab(new GameObject("CrashFX", typeof(ParticleSystem)));

    /// <summary>The player's cars; all wear the three materials that the garage paints.</summary>
    static GameObject[] Cars(Material[] paint)
    {
        var crash = CrashFX();
        // Builds one car prefab from its shop data and returns it.
        GameObject Make(string name, int price, int level, string engine, int hp, float drive, int brake)
        {
            var o = Body(name, "Player");
            Box(o, 1.8f, 1, 4.4f, 0.8f);
            var car = o.AddComponent<Car>();
            (car.Price, car.MinLevel, car.Engine, car.MaxEngineTorque, car.DriveWheelsFR, car.BrakeTorque) = (price, level, engine, hp, drive, brake);
            (car.MaxAngle, car.Gears, car.CrashFX, car.TurboBar) = (30, Gears(), crash, 1);
            (car.BodyColor, car.RimsColor, car.TintColor) = (paint[0], paint[1], paint[2]);
            // The wheels take paint[1], the same material as RimsColor, so repainting the rims
            // reaches the wheels; the returned renderers are not kept.
            Wheels(o, paint[1]);
            // Nitro and BackFire start switched off, while BOV and Boost start on and carry an
            // AudioSource.
            car.Nitro = Part("Nitro", o, false);
            car.BOV = Part("BOV", o, true, typeof(AudioSource));
            car.BackFire = Part("BackFire", o, false);
            car.Boost = Part("Boost", o, true, typeof(AudioSource));
            car.CrashSound = Part("CrashSound", o, true, typeof(AudioSource)).GetComponent<AudioSource>();
            car.SteerWheel = Node("SteerWheel", o, -0.4f, 1, 0.5f);
            car.GasUI = UI("GasUI", o);
            car.BrakeUI = UI("BrakeUI", o);
            car.EBrakeUI = UI("EBrakeUI", o, 0, 0, typeof(Image)).GetComponent<Image>();
            car.LeftUI = UI("LeftUI", o);
            car.RightUI = UI("RightUI", o);
            // Prefab marks the hierarchy as it stands at the call, so it comes after every child
            // has been added.
            return Engine.Prefab(o);
        }
        // Arguments are price, level, engine, HP, drive and brake: Shogun costs 45000, needs level
        // 2 and has DriveWheelsFR 0.5, where the other two have 1.
        return new[]
        {
            Make("Kaze", 4000, 1, "I4 2.0", 300, 1, 300),
            Make("Raiden", 20000, 1, "V6 3.0", 420, 1, 350),
            Make("Shogun", 45000, 2, "I6 2.6", 550, 0.5f, 400),
        };
    }

    static GameObject Bot(string name)
    {
        var o = Body(name, "Bot");
        Box(o, 1.8f, 1, 4.6f, 0.8f);
        var bot = o.AddComponent<Bot>();
        bot.Gears = Gears();
        bot.BodyMesh = Node("BodyMesh", o);
        Paintable("Shell", bot.BodyMesh, new Material("Body"), new Material("Glass"));
        Paintable("Kit", bot.BodyMesh, new Material("BodyKit"));
        // The four wheel renderers become RimPaints, and they all share the one Rim material.
        bot.RimPaints = Wheels(o, new Material("Rim"));
        (bot.BodyColor, bot.RimColor, bot.NeonColor) = (new Material("BodyColor"), new Material("RimColor"), new Material("NeonColor"));
        bot.Neon = Part("Neon", o, false, typeof(Projector));
        bot.Shadow = Part("Shadow", o, true);
        bot.DecalMats = new[] { new Material("VinylR"), new Material("VinylL") };
        // Makes one decal object per decal material, in the same order, named Decal followed by
        // the material's name.
        bot.DecalsObj = bot.DecalMats.Select(m => Paintable("Decal" + m.name, o, m).gameObject).ToArray();
        // DecalsR and DecalsL are index-aligned pairs: index 0 holds the stripes and index 1 the
        // flames.
        bot.DecalsR = new[] { new Texture { name = "StripesR" }, new Texture { name = "FlamesR" } };
        bot.DecalsL = new[] { new Texture { name = "StripesL" }, new Texture { name = "FlamesL" } };
        bot.BackFire = Part("BackFire", o, false);
        bot.Nitro = Part("Nitro", o, false);
        return Engine.Prefab(o);
    }

    /// <summary>A prefab's six-gear table, as Car.Start's formula gives it for 500 HP; the scripts recompute it.</summary>
    static int[] Gears() => new[] { 70, 170, 270, 370, 470, 650 };

    /// <summary>
    /// Each call makes new materials, so the two scenes never share paint.
    /// </summary>
    static Material[] Paint() => new[] { new Material("BodyColor"), new Material("RimsColor"), new Material("TintColor") };

    static void Garage()
    {
        // Restarts the button rows, so loading the garage again lays out its panels the same way.
        row = 0;
        var paint = Paint();
        var canvas = UI("Canvas", null);
        canvas.transform.position = new Vector3(0, 0, -1000);
        var g = new GameObject("Garage").AddComponent<Garage>();
        (g.Bank, g.CarName, g.HP, g.LVL, g.Exp) = (Label("Bank", canvas), Label("CarName", canvas), Label("HP", canvas), Label("LVL", canvas), Label("Exp", canvas));
        g.Cursor = (RectTransform)UI("Cursor", canvas, 0, 0, typeof(Image)).transform;
        g.Loading = (RectTransform)UI("Loading", canvas).transform;
        // Only MenuTab starts visible; every other panel is built switched off.
        g.MenuTab = Panel("MenuTab", canvas, true, "GoCarShop", "GoTuningShop", "Race", "Exit");
        g.TuningShopTab = Panel("TuningShopTab", canvas, false, "GoPerformance", "GoPaint");
        g.PaintTab = Panel("PaintTab", canvas, false, "GoPaintBody", "GoPaintRims", "GoPaintTint");
        g.PaintBodyTab = Panel("PaintBodyTab", canvas, false, "SavePaint");
        g.Sback = UI("Sback", g.PaintBodyTab, 0, 0, typeof(Image)).GetComponent<Image>();
        (g.Hs, g.Vs, g.Ss) = (UI("Hs", g.PaintBodyTab, 0, 0, typeof(Slider)).GetComponent<Slider>(),
            UI("Vs", g.PaintBodyTab, 0, 0, typeof(Slider)).GetComponent<Slider>(), UI("Ss", g.PaintBodyTab, 0, 0, typeof(Slider)).GetComponent<Slider>());
        // Moving a slider calls the matching Garage setter through these handlers.
        g.Hs.onValueChanged += g.SetHUE;
        g.Vs.onValueChanged += g.SetV;
        g.Ss.onValueChanged += g.SetS;
        g.PerformanceTab = Panel("PerformanceTab", canvas, false, "GoTurbocharger", "GoPistons", "GoExhaust", "GoNitrous", "GoEngineSwap");
        g.EngineSwapTab = Panel("EngineSwapTab", canvas, false);
        g.EngineList = (RectTransform)UI("EngineList", g.EngineSwapTab).transform;
        g.StockEngine = Label("StockEngine", g.EngineSwapTab);
        g.StagesTab = Panel("StagesTab", canvas, false);
        g.CarShopTab = Panel("CarShopTab", canvas, false, "Prev", "Next", "BuyCar");
        g.RateGameTab = Panel("RateGameTab", canvas, false, "RateGame", "Later", "Never");
        g.BuyDialog = Panel("BuyDialog", canvas, false, "BuyPart");
        Label("text", g.BuyDialog);
        (g.UpHP, g.PriceText) = (Label("UpHP", g.BuyDialog), Label("PriceText", g.BuyDialog));
        g.CarDialog = Panel("CarDialog", canvas, false, "BuyCarNow");
        new[] { "text", "Price", "HP" }.ToList().ForEach(n => Label(n, g.CarDialog));
        g.Lock = Panel("Lock", canvas, false);
        Label("Text", g.Lock);
        // Back is placed by hand at (700, 560) directly under the canvas, not on a panel row.
        Box(UI("Back", canvas, 700, 560), 120, 36, 1);
        (g.BodyColor, g.RimsColor, g.TintColor) = (paint[0], paint[1], paint[2]);
        g.CarSpawn = new GameObject("Spawn").AddComponent<Spawn>();
        g.CarSpawn.Cars = Cars(paint);
        var turntable = new GameObject("Turntable", typeof(GarageCam));
        // The camera hangs 1.5 up and 6 behind the turntable that carries GarageCam.
        Node("Main Camera", turntable, 0, 1.5f, -6).tag = "MainCamera";
    }

    static void Highway()
    {
        var spawn = new GameObject("Spawn").AddComponent<Spawn>();
        spawn.Cars = Cars(Paint());
        // Bots spawn at x 4, which is the lane the waypoints below follow.
        var bots = Node("BotSpawn", null, 4).AddComponent<BotSpawn>();
        bots.Cars = new[] { Bot("Kuro"), Bot("Aka") };
        var way = new GameObject("Way");
        // Places 21 waypoints from z 100 to z 2100, 100 apart.
        for (int z = 100; z <= 2100; z += 100)
            Node("Point", way, 4, 0, z);
        // The road box is 20 wide and 2400 long, with its center lowered 0.5 and moved to z 1000,
        // so its top is at y 0 and it runs from z -200 to z 2200.
        Box(new GameObject("Road") { tag = "Road" }, 20, 1, 2400).center = new Vector3(0, -0.5f, 1000);
        // The barrier crosses the whole 20-wide road at z 1956.5 and stands from 0 to 3 high, with
        // its center raised 1.5.
        Box(Node("Barrier", null, 0, 0, 1956.5f), 20, 3, 1, 1.5f);

        var cop = Node("Police", null, -4, 0, 200);
        cop.tag = "Cop";
        Box(cop, 1.8f, 1.5f, 4.4f, 0.75f);
        var c = cop.AddComponent<Cop>();
        (c.RedLight, c.BlueLight, c.CrashFX) = (Node("RedLight", cop), Node("BlueLight", cop), CrashFX());
        c.CrashSound = Node("Siren", cop, 0, 0, 0, typeof(AudioSource)).GetComponent<AudioSource>();

        var rig = new GameObject("CameraRig").AddComponent<CameraOrbit>();
        // The orbit rig follows whatever carries the Player tag, and the camera sits under its
        // CameraRoll child.
        rig.TargetTag = "Player";
        Node("Main Camera", Node("CameraRoll", rig.gameObject)).tag = "MainCamera";

        var canvas = UI("Canvas", null);
        var raceUI = UI("RaceUI", canvas);
        UI("ShiftNow", raceUI, 0, 0, typeof(Image));
        Label("Gear", raceUI);
        var hud = new GameObject("HUD").AddComponent<HUD>();
        (hud.RPMShower, hud.SpeedShower, hud.NitroShow, hud.MapCar1, hud.MapCar2) = ((RectTransform)UI("RPMShower", raceUI).transform,
            (RectTransform)UI("SpeedShower", raceUI).transform, (RectTransform)UI("NitroShow", raceUI).transform,
            (RectTransform)UI("MapCar1", raceUI).transform, (RectTransform)UI("MapCar2", raceUI).transform);
        var race = new GameObject("Race").AddComponent<Race>();
        (race.RaceUI, race.Finish, race.PauseMenu, race.Hints) = (raceUI, Part("Finish", canvas, false), Part("PauseMenu", canvas, false), Part("Hints", canvas, false));
        Node("Paused", race.PauseMenu, 0, 0, 0, typeof(RectTransform));
        Node("Controls", race.Hints, 0, 0, 0, typeof(RectTransform));
        (race.FinishText, race.PrizeText, race.TimeText) = (Label("FinishText", race.Finish), Label("PrizeText", race.Finish), Label("TimeText", race.Finish));
        var touch = new GameObject("AndroidInput").AddComponent<AndroidInput>();
        touch.InputTab = UI("InputTab", canvas);
        Part("Nitro", touch.InputTab, false, typeof(RectTransform));
        foreach (var button in new[] { "Gas", "Brake", "ShiftUp", "ShiftDown" })
            UI(button, touch.InputTab);
    }
}
