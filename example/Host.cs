// The host: plays the engine's part for the game's scripts. It builds the four scenes with the
// objects and field values a scene file would hold, loads the main menu, then turns each typed
// command into a tap, a wait, a key, a touch or a crash, and runs a frame after it.
using System.Globalization;
using System.Linq;
using System.Reflection;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using VoxelBusters.NativePlugins;
using Console = System.Console;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// The same identifiers, in the same order, become the billing products in Start and
    /// PurchaseController.PurchaseId in the main menu scene.
    /// </summary>
    public static readonly string[] ProductIds = { "remove_ads", "coins_5000", "coins_10000", "coins_20000" };

    /// <summary>
    /// Reads one command per line until input ends or Application.Quit raises quitting; a command
    /// that throws only prints its message, and the loop goes on with the next line.
    /// </summary>
    public static void Main()
    {
        bool quit = false;
        // The flag is checked before each read, so a command that quits ends the loop without
        // waiting for more input.
        Application.quitting += () => quit = true;
        Start();
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Command(line);
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }

    /// <summary>
    /// Registers the scenes by build index and name, sets the store's products, loads the menu.
    /// </summary>
    public static void Start()
    {
        Engine.Scene(1, "MainMenu", MainMenuScene);
        Engine.Scene(2, "LevelSelect", LevelSelectScene);
        Engine.Scene(3, "BusSelection", BusSelectionScene);
        Engine.Scene(4, "Gameplay", GameplayScene);
        // The products are set before the first frame runs, so any script that runs in it already
        // finds them.
        NPSettings.Billing.Products = ProductIds.Select(id => new BillingProduct { ProductIdentifier = id }).ToArray();
        // LoadLevel only queues the scene; the frame after it builds the menu and runs its Start
        // and Update, so the menu is live before the first command.
        Application.LoadLevel(1);
        Engine.Frame();
    }

    /// <summary>
    /// `Type.Method [n]` taps a button, `wait S`, `key Escape`, `touch NAME` and `crash NAME` for
    /// the player, `show` prints the scene. A frame runs after each.
    /// </summary>
    public static void Command(string line)
    {
        // Repeated spaces give no empty words, and a blank line returns before any frame runs.
        string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        // Only the Gameplay scene tags an object Player; in the other scenes this is null, and
        // touch or crash then throws, which Main prints.
        GameObject player = Engine.Active.FirstOrDefault(g => g.CompareTag("Player"));
        switch (words[0])
        {
            case "wait":
                // Invariant culture makes the dot the decimal sign in any locale. Run plays
                // round(S x 60) frames, so wait 0.5 runs 30 frames, and the frame at the end of
                // Command makes 31.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "key":
                // The name must match a KeyCode member exactly, as in key Escape; the key is held
                // only in this frame, and the frame after the switch runs without it.
                Engine.Frame(System.Enum.Parse<KeyCode>(words[1]));
                break;
            case "touch":
                // Calls OnTriggerEnter with the player's collider on each script of the first
                // active object with that name; a name with no active object throws.
                GameObject.Find(words[1]).SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
                break;
            case "crash":
                // The single contact point is the player's own position, and the collision names
                // the player as the other object.
                ContactPoint contact = new ContactPoint { point = player.transform.position };
                GameObject.Find(words[1]).SendMessage("OnCollisionEnter", new Collision { gameObject = player, contacts = new[] { contact } });
                break;
            case "show":
                Show();
                break;
            default:
                // Any other first word is Type.Method: for A.B 2 5, target holds A and B and the
                // arguments are the boxed ints 2 and 5.
                string[] target = words[0].Split('.');
                // Matches the class's short name, without namespace, among enabled scripts on
                // active objects; First throws when none matches.
                MonoBehaviour component = Object.FindObjectsOfType<MonoBehaviour>().First(m => m.GetType().Name == target[0] && m.enabled);
                // Every further word must parse as an int, and the method must take that many int
                // parameters, or Invoke throws.
                object[] args = words.Skip(1).Select(w => (object)int.Parse(w)).ToArray();
                // GetMethod by name alone finds only public methods and throws on overloads;
                // DoNotWrapExceptions lets the method's own exception reach Main with its message
                // instead of a TargetInvocationException.
                component.GetType().GetMethod(target[1]).Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
                break;
        }
        // A load that the command requested happens at the start of this frame, so the new scene
        // is built and started before the next command.
        Engine.Frame();
    }

    static void Show()
    {
        // Prints the loaded scene index, the time scale and whether audio is paused, then one line
        // per active object with its text and color, slider value and button state where it has
        // them; inactive objects, such as hidden dialogs, are left out.
        Console.WriteLine($"scene {Application.loadedLevel}, time scale {Time.timeScale}, audio {(AudioListener.pause ? "paused" : "on")}");
        foreach (GameObject g in Engine.Active)
        {
            Text text = g.GetComponent<Text>();
            Slider slider = g.GetComponent<Slider>();
            Button button = g.GetComponent<Button>();
            Console.WriteLine("  " + g.name + (text ? $" \"{text.text}\" {text.color}" : "") + (slider ? $" {slider.value}" : "")
                + (button ? (button.interactable ? " interactable" : " not interactable") : ""));
        }
    }

    /// <summary>
    /// Makes a named object, inactive if asked, under parent if one is given; a child of an
    /// inactive parent is not active in the hierarchy even when active itself.
    /// </summary>
    static GameObject Make(string name, bool active = true, GameObject parent = null)
    {
        GameObject g = new GameObject(name);
        g.SetActive(active);
        if (parent)
            g.transform.parent = parent.transform;
        return g;
    }

    /// <summary>
    /// Used while a scene builds, when the engine holds Awake and OnEnable back, so fields set
    /// after the component is added are in place before its script wakes.
    /// </summary>
    static T Make<T>(string name, bool active = true, GameObject parent = null) where T : Component => Make(name, active, parent).AddComponent<T>();

    static Camera MainCamera()
    {
        // The MainCamera tag is what Camera.main looks up.
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        return camera.AddComponent<Camera>();
    }

    static void MainMenuScene()
    {
        Make<PurchaseController>("PurchaseController").PurchaseId = ProductIds;
        MainMenu menu = Make<MainMenu>("MainMenu");
        // RateUs and ExitDialog start hidden and carry no components of their own.
        menu.RateUs = Make("RateUs", false);
        menu.ExitDialog = Make("ExitDialog", false);
    }

    static void LevelSelectScene()
    {
        LevelSelect select = Make<LevelSelect>("LevelSelect");
        select.Locked = true;
        select.Load_Screen = Make("LoadingScreen", false);
        // FillBar is active itself but sits under the hidden loading screen, so it shows only when
        // the screen does.
        select.FillBar = Make<Slider>("FillBar", true, select.Load_Screen);
        // Level1 to Level3 go into LevelButtons in order, so index 0 is Level1.
        for (int i = 1; i <= 3; i++)
            select.LevelButtons.Add(Make<Button>("Level" + i));
    }

    static void BusSelectionScene()
    {
        BusSelection picker = Make<BusSelection>("BusSelection");
        picker.buses = new GameObject[3];
        picker.specs = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Buses stand 10 units apart along x (Bus1 at 0, Bus2 at 10, Bus3 at 20), and only
            // Specs1 starts shown.
            picker.buses[i] = Make("Bus" + (i + 1));
            picker.buses[i].transform.position = new Vector3(10 * i, 0, 0);
            picker.specs[i] = Make("Specs" + (i + 1), i == 0);
        }
        // Prices follow bus index: the first bus costs 0, the others 400 and 800.
        picker.prices = new[] { 0, 400, 800 };
        picker.lockImage = Make("LockImage", false);
        picker.buyButton = Make("BuyButton", false);
        picker.playBtn = Make("PlayButton");
        picker.totalEarning = Make<Text>("TotalEarning");
        picker.price = Make<Text>("Price");
        picker.dialog = Make("NotEnoughCoinsDialog", false);
        picker.loadingScreen = Make("LoadingScreen", false);
        picker.FillBar = Make<Slider>("FillBar", true, picker.loadingScreen);
        picker.leftButton = Make("LeftButton");
        picker.RightButton = Make("RightButton");
        picker.cameraOffset = new Vector3(0, 3, 0);
        // The camera starts 10 above and 30 behind Bus1.
        MainCamera().transform.position = new Vector3(0, 10, -30);
    }

    static void GameplayScene()
    {
        LevelManager manager = Make<LevelManager>("LevelManager");
        manager.usingBusSelection = true;
        manager.PlayerMain = Make("PlayerMain");
        manager.PlayerMain.tag = "Player";
        manager.PlayerMain.AddComponent<Collider>();
        manager.PlayerMain.AddComponent<PlaneController>();
        // Plane1 to Plane3 are hidden children of PlayerMain.
        manager.playerPlanes = Enumerable.Range(1, 3).Select(i => Make("Plane" + i, false, manager.PlayerMain)).ToArray();
        manager.cameraController = MainCamera().gameObject.AddComponent<CameraControllerNew>();
        manager.miniMap = Make<bl_MiniMap>("MiniMap");

        // Levels 1 and 3 are timed, 30 s and 90 s; level 2 is not.
        manager.Levels = new Level_Data[3];
        for (int i = 0; i < 3; i++)
        {
            Level_Data level = manager.Levels[i] = new Level_Data();
            level.isTimeBased = i != 1;
            // LevelTime is 30, 60 and 90 for i = 0, 1, 2; the 60 of the second level is set but,
            // with isTimeBased false, does not count.
            level.LevelTime = 30 * (i + 1);
            level.SpawnPoint = Make("SpawnPoint" + (i + 1)).transform;
            // Spawn points are 500 apart along z, all 20 up: level 3 spawns at (0, 20, 1000).
            level.SpawnPoint.position = new Vector3(0, 20, 500 * i);
            level.LevelObject = Make("Level" + (i + 1), false);
            level.Objective = 1;
            // For the first level this gives Reach the finish within 30 seconds.
            level.Instruction = level.isTimeBased ? $"Reach the finish within {level.LevelTime} seconds" : "Reach the finish";
        }

        Game_Dialogues dialogs = manager.Game_Elements = new Game_Dialogues();
        dialogs.Timer = Make("Timer", false);
        // TimerText and InstructionText sit under their hidden panels, so showing a panel shows
        // its text.
        dialogs.Timer_txt = Make<Text>("TimerText", true, dialogs.Timer);
        dialogs.Instruction_Panel = Make("InstructionPanel", false);
        dialogs.InstructionText = Make<Text>("InstructionText", true, dialogs.Instruction_Panel);
        dialogs.GameExit = Make("GameExitDialog", false);
        dialogs.LevelFailed = Make("LevelFailed", false);
        dialogs.LevelComplete = Make("LevelComplete", false);
        dialogs.FinalComplete = Make("FinalComplete", false);
        dialogs.LoadingScreen = Make("LoadingScreen", false);
        dialogs.ScoreUploadDilod = Make("ScoreUploadDialog", false);
        manager.coins = Make<Text>("EarnedCoins", false);

        SFX_Objects sounds = manager.SFX_Elements = new SFX_Objects();
        sounds.CoundDownSFX = Make("CountDownSFX", false);
        sounds.Background_SFX = Make<AudioSource>("BackgroundSFX").gameObject;
        sounds.FXAudioSource = Make<AudioSource>("FXAudioSource");
        sounds.LevelCompleteSFX = new AudioClip { name = "LevelCompleteClip" };
        sounds.LevelFailedSFX = new AudioClip { name = "LevelFailedClip" };
        Make<AudioSource>("BlastSFX");

        // Three GameOverTrap objects differ only by tag and fields: Flystart carries fly and the
        // tilt inputs, Finish is tagged Complete, and Obstacle stays Untagged with blast and fire;
        // touch and crash commands reach them by these names.
        GameOverTrap flystart = Make<GameOverTrap>("Flystart");
        flystart.gameObject.tag = "Flystart";
        flystart.fly = Make("Fly", false);
        GameObject tilt = Make("TiltControls");
        flystart.fly1 = tilt.AddComponent<TiltInput>();
        flystart.fly2 = tilt.AddComponent<TiltInput>();
        // Both TiltInput scripts start disabled, so neither is live until a script enables it.
        flystart.fly1.enabled = flystart.fly2.enabled = false;
        Make<GameOverTrap>("Finish").gameObject.tag = "Complete";
        GameOverTrap obstacle = Make<GameOverTrap>("Obstacle");
        obstacle.blast = Make("Blast", false);
        obstacle.fire = Make("Fire", false);
    }
}
