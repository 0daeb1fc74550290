/*
 * Builds the objects of a scene named Main in code, on the in-memory engine, and drives them from
 * text commands. Start resets the engine, seeds Random and loads Main. The load raises
 * sceneLoaded, and its handler Build reads the beat file and creates and wires every object while
 * the engine holds back Awake and OnEnable. Run then takes one command per line: wait advances the
 * player loop frame by frame, tap queues a screen press for the next frame, and click, hit, enter
 * and exit deliver messages to objects by name. Show and prefs print state, and Find looks objects
 * up by the names Build gives them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// The host's part: builds the scene "Main" from the game's classes as the Unity scene would, runs the
/// player loop and passes on taps, button clicks, collisions and triggers.
/// </summary>
public static class Host
{
    /// <summary>
    /// Fixed frame length in seconds used by wait; each frame advances Time.time by this times
    /// timeScale.
    /// </summary>
    const float Frame = 1f / 60;
    /// <summary>
    /// Kept for Build, which runs later inside LoadScene and receives only the scene and mode.
    /// </summary>
    static string beatFile;

    /// <summary>A new session on the given beat file: a fresh engine, a seeded Random and the scene "Main".</summary>
    public static void Start(string beatFilePath)
    {
        beatFile = beatFilePath;
        // A second Start therefore begins with no objects, saved values, pending invokes or clock
        // time left from the first.
        PlayerLoop.Reset();
        // A fixed seed makes the game's Random draws repeat from run to run.
        Random.InitState(1);
        // Main becomes build index 0 and the only scene, so loading by index 0 gets Main again.
        SceneManager.scenesInBuild.Clear();
        SceneManager.scenesInBuild.Add("Main");
        // Removing the handler first keeps exactly one subscription; otherwise a second Start
        // would run Build twice per load and make every object twice.
        SceneManager.sceneLoaded -= Build;
        SceneManager.sceneLoaded += Build;
        // The load drops the old objects and runs Build with Awake held back. Afterwards each
        // active script gets Awake and OnEnable, and Start waits for the first frame of a wait.
        SceneManager.LoadScene("Main");
    }

    /// <summary>The object of that name, the first active one where pooled clones share it.</summary>
    public static GameObject Find(string name) => PlayerLoop.objects.Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();

    /// <summary>
    /// Each object joins PlayerLoop.objects as it is constructed, so Find and show see it at once.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name);
        // The new object starts at the world origin and reparenting keeps that world position, so
        // a child of a moved parent gets the opposite offset: Tree1A stays at (0, 0, 0) while
        // Tree1 sits at (-1, 0, 5).
        g.transform.parent = parent?.transform;
        // While Build runs the engine is loading, so this only sets the flag; scripts on the
        // object get Awake once the load ends.
        g.SetActive(active);
        return g;
    }

    static T Make<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() => Make(name, parent, active).AddComponent<T>();

    /// <summary>
    /// Texts start as "0" rather than null, so show prints a value before any script writes one.
    /// </summary>
    static Text MakeText(string name)
    {
        var text = Make<Text>(name);
        text.text = "0";
        return text;
    }

    /// <summary>
    /// Vehicles start inactive, so their clones also start inactive. The Collider lets enter and
    /// exit name them as the other object, and every clone copies the tag and layer.
    /// </summary>
    static GameObject MakeVehicle(string name, string tag, int layer)
    {
        var vehicle = Make(name, null, false);
        vehicle.tag = tag;
        vehicle.layer = layer;
        vehicle.AddComponent<Collider>();
        return vehicle;
    }

    static void Build(Scene scene, LoadSceneMode mode)
    {
        // The beat file must hold at least one number per line in invariant format, such as 2.5;
        // blank lines are dropped and a trailing carriage return counts as white space.
        var beats = File.ReadAllText(beatFile);
        // The song runs one second past its last beat: beats 0.5, 2 and 3.25 give 4.25 seconds.
        var songLength = beats.Split('\n', StringSplitOptions.RemoveEmptyEntries).Max(b => float.Parse(b, CultureInfo.InvariantCulture)) + 1;

        // The music: three layered tracks as long as the song, the later ones muted.
        var music = Make("Music");
        // At 1000 samples a second the clip lasts songLength seconds: 4.25 gives 4250 samples, and
        // playing sources stop when their time reaches that length.
        var clip = AudioClip.Create("song", (int) (songLength * 1000), 1, 1000, false);
        for (var i = 0; i < 3; i++)
        {
            var track = music.AddComponent<AudioSource>();
            track.clip = clip;
            track.mute = i > 0;
        }

        var songSelect = Make<SongSelectMenu>("SongSelect");
        // The single song is named after the beat file without folder or extension, and its text
        // asset holds the beat text read above.
        songSelect.songs = new[] {new SongSelectMenu.Song {name = Path.GetFileNameWithoutExtension(beatFile), txtFile = new TextAsset(beats)}};
        // Five entries, all 0, so each of five levels points at the single song.
        songSelect.order = new[] {0, 0, 0, 0, 0};
        songSelect.heavy_percent = 50;
        songSelect.motor_min_time = 4;
        songSelect.motor_max_time = 6;

        // UI
        var scoreTxt = MakeText("ScoreText");
        var coinTxt = MakeText("CoinText");
        var highScoreTxt = MakeText("HighScoreText");
        var overScoreTxt = MakeText("OverScoreText");
        var gameOverPanel = Make("GameOverPanel", null, false);
        var originalScore = Make("OriginalScore");
        var highScorePanel = Make("HighScorePanel", null, false);
        var overScore = Make("OverScore", null, false);
        var diePar = Make("DieParticle", null, false);
        var ui = Make<UiManager>("UiManager");
        ui.gameState = "play";
        var stars = new[] {Make("Star1", null, false), Make("Star2", null, false), Make("Star3", null, false)};

        var logic = Make<Logic>("Logic");
        logic.songSelect = songSelect;
        logic.musicSource = music;
        // GetComponent returns the first AudioSource, the only unmuted track, which also serves as
        // the generator's syncSource below.
        logic.mainAudioSource = music.GetComponent<AudioSource>();
        logic.progressBar = Make<Slider>("ProgressBar");
        logic.delay_before_first_interstitial = 5;
        logic.levelCompletePanel = Make("LevelComplete", null, false);
        // Restart is tied to the same Logic; click reaches it even while the panel is inactive,
        // because SendMessage calls every script on the object.
        logic.levelCompletePanel.AddComponent<Restart>().logic = logic;
        logic.resultPanel = Make("ResultPanel", null, false);
        logic.resultScoreTxt = MakeText("ResultScore");
        logic.resultStarTxt = MakeText("ResultStars");

        // The world: scenery with two variants each, the road and the tunnel template.
        var world = Make("World");
        var worldMover = world.AddComponent<moverOBJ>();
        worldMover.mySpeed = new Vector3(0, 0, -0.04f);
        world.AddComponent<GenerateManager>();
        for (var i = 1; i <= 2; i++)
        {
            var scenery = Make<ManageTreee>("Tree" + i, world);
            // x = 2i - 3 and z = 5i, so scenery 1 sits at (-1, 0, 5) and scenery 2 at (1, 0, 10).
            scenery.transform.position = new Vector3(i * 2 - 3, 0, i * 5);
            scenery.allObj = new[] {Make("Tree" + i + "A", scenery.gameObject), Make("Tree" + i + "B", scenery.gameObject)};
            scenery.endZ = -2;
            scenery.newZ = 10;
        }

        var road = Make<parolox>("Road");
        road.renderer = road.gameObject.AddComponent<MeshRenderer>();
        road.renderer.sharedMaterial = new Material();
        // Prefabs sit under an inactive holder, so their clones come out active.
        var prefabs = Make("Prefabs", null, false);
        // Tunnel is active itself but inactive in the hierarchy under Prefabs, so show reports it
        // inactive and GameObject.Find skips it, while Host.Find still returns it.
        var tunnel = Make("Tunnel", prefabs);
        tunnel.transform.position = new Vector3(0, 0, 4);

        // Traffic: car and heavy templates, the motorbike and its lane spawn points (0 left, 1 mid, 2 right).
        var carsParent = Make<moverOBJ>("CarsParent");
        carsParent.mySpeed = new Vector3(0, 0, -0.05f);
        // Car and Truck share layer 9 and differ only in tag; both carry Cars, whose setDie
        // deactivates the vehicle.
        var car = MakeVehicle("Car", "obstacles", 9);
        car.AddComponent<Cars>();
        var truck = MakeVehicle("Truck", "obstacles2", 9);
        truck.AddComponent<Cars>();
        var motor = MakeVehicle("Motor", "Motor", 13);
        var motorManager = Make<MotorManager>("MotorManager");
        motorManager.motor = motor;
        // Made in lane order, so spawnPoints keeps index 0 for left, 1 for mid and 2 for right.
        var lanes = new[] {"Left", "Mid", "Right"}.Select(lane => Make<autoSpawnMotor>("MotorSpawn" + lane)).ToArray();
        motorManager.spawnPoints = lanes.Select(l => l.transform).ToArray();
        for (var i = 0; i < 3; i++)
        {
            // (i - 1) * 0.326 places the lanes at x -0.326, 0 and 0.326, all at height 0.5 and z
            // 3.
            lanes[i].transform.position = new Vector3((i - 1) * 0.326f, 0.5f, 3);
        }

        // The hole, its animator and the coin that flies from it.
        var hole = Make<Hole>("Hole");
        hole.transform.localScale = new Vector3(0.4f, 1, 0.4f);
        hole.gameObject.AddComponent<Collider>();
        var holeAnim = hole.gameObject.AddComponent<Animator>();
        holeAnim.Play("HoleIdle");
        var coinFly = Make<Animator>("CoinFly", Make("CoinFlyParent"));
        coinFly.Play("CoinInitial");
        var plusOne = Make<Animator>("PlusOne");
        var combo = Make<Animator>("Combo", null, false);

        var generate = Make<MusicalGenerate>("MusicalGenerate");
        generate.syncSource = logic.mainAudioSource;
        generate.audioSource = music;
        generate.cars = new[] {car};
        generate.heavyCars = new[] {truck};
        generate.gap = 1;
        generate.hole = hole.transform;
        generate.carsParent = carsParent.transform;
        generate.stars = stars;
        generate.songSelect = songSelect;
        generate.myMotorManager = motorManager;
        // These slots do not follow lane order: autoM1 is the right lane, autoM2 the left and
        // autoM3 the mid.
        generate.autoM1 = lanes[2];
        generate.autoM2 = lanes[0];
        generate.autoM3 = lanes[1];
        logic.musicalGenerate = generate;

        // The player's car, with its body, wheels and the squares it leaves off the hole.
        var player = Make("Player");
        player.layer = 12;
        var playerAnim = player.AddComponent<Animator>();
        var body = Make<MeshRenderer>("PlayerBody", player);
        body.tag = "RealPL";
        // Hole's trigger handlers check for the RealPL tag, so enter Hole PlayerBody sets the
        // movement's IsonHole and exit Hole PlayerBody clears it. The Collider lets PlayerBody be
        // named as the other object.
        body.gameObject.AddComponent<Collider>();
        var squares = player.AddComponent<AddSquare>();
        // The template sits under the inactive Prefabs holder, so each square AddSquare
        // instantiates at the wheels with no parent comes out active.
        squares.square = Make("Square", prefabs);
        squares.wheels = Make("Wheels").transform;
        var movement = player.AddComponent<PlayerMovement>();
        movement.coinTxt = coinTxt;
        movement.gameOverPannel = gameOverPanel;
        movement.scoreTxt = scoreTxt;
        movement.holeTrans = hole.transform;
        movement.plTrans = player.transform;
        movement.DiePar = diePar;
        movement.originalScore = originalScore;
        movement.HighScore = highScorePanel;
        movement.OverScore = overScore;
        movement.highScoreInt = highScoreTxt;
        movement.scoreInt = overScoreTxt;
        movement.musicSource = music;
        movement.logic = logic;
        movement.mySquareManager = squares;
        movement.parentWheel = squares.wheels;
        movement.ui = ui;
        movement.expolisionCarParticle = Make("Explosion", null, false).transform;
        movement.camAnimator = Make<Animator>("Camera");
        // ScoreIdentifier sits beside Hole on the hole's object, so a message sent to Hole, such
        // as enter Hole PlayerBody, reaches both scripts.
        movement.scoreIdentifier = hole.gameObject.AddComponent<ScoreIdentifier>();
        movement.mySource = Make<AudioSource>("CrashSound");
        // A one-second clip: 1000 samples at 1000 samples a second.
        movement.mySource.clip = AudioClip.Create("crash", 1000, 1, 1000, false);
        movement.dieDetect = Make("DieDetect");
        movement.gameOverAnimator = gameOverPanel.AddComponent<Animator>();
        hole.playerMovement = movement;

        var score = movement.scoreIdentifier;
        score.plusOneAnimator = plusOne;
        score.plusOneTXTMesh = plusOne.gameObject.AddComponent<TextMesh>();
        score.scoreTxt = scoreTxt;
        score.comboTxt = combo;
        score.comboTXTTEXT = combo.gameObject.AddComponent<Text>();
        score.myHole = hole;
        score.coinAnimator = coinFly;
        score.doGrow = true;
        score.myHoleAnim = holeAnim;
        score.myCarAnim = playerAnim;
        score.envMover = worldMover;
        score.myPlayermovement = movement;
        // motorScript sits on the inactive Motor template; its disableObject hides that object
        // again.
        score.myMotorScript = motor.AddComponent<motorScript>();
        score.musicalGenerate = generate;

        // The tap-controlled car.
        var tapPlayer = Make("TapPlayer");
        tapPlayer.AddComponent<Animator>();
        tapPlayer.AddComponent<Collider>();
        var tap = tapPlayer.AddComponent<PlayerMovement_Tap>();
        tap.coinTxt = coinTxt;
        tap.gameOverPannel = gameOverPanel;
        tap.scoreTxt = scoreTxt;
        tap.DiePar = diePar;
        tap.originalScore = originalScore;
        tap.HighScore = highScorePanel;
        tap.OverScore = overScore;
        tap.highScoreInt = highScoreTxt;
        tap.scoreInt = overScoreTxt;
        tap.musicSource = music;
        tap.paroloxes = new[] {road};
        tap.logic = logic;
        tap.holeAnim = holeAnim;

        // Coin has no script; its Collider lets enter and exit name it as the other object.
        var coin = Make<Animator>("Coin");
        coin.gameObject.AddComponent<Collider>();

        var endGame = Make<ManageEndGame>("EndGame");
        endGame.tunnel = tunnel;
        endGame.myParent = world.transform;
        endGame.logic = logic;
        endGame.carAnimator = playerAnim;
        logic.manageEndGame = endGame;

        var settings = Make<SettingManager>("Settings");
        settings.SoundMage = Make<Image>("SoundIcon");
        settings.vibrateImage = Make<Image>("VibrateIcon");
        settings.SoundOn = new Sprite {name = "SoundOn"};
        settings.soundOff = new Sprite {name = "SoundOff"};
        settings.vibrateOn = new Sprite {name = "VibrateOn"};
        settings.vibrateOff = new Sprite {name = "VibrateOff"};
        settings.myAudioSource = music;
    }

    /// <summary>Runs one host command; an unknown command or name prints one line and changes nothing.</summary>
    public static void Run(string line)
    {
        // Splitting on spaces and dropping empty entries makes extra spaces harmless, but a name
        // cannot contain a space. Words beyond those a command reads are ignored.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing name becomes an ArgumentException, which the catch below prints, before the
        // command changes anything.
        GameObject Named(int i) => Find(words[i]) ?? throw new ArgumentException("no object named " + words[i]);
        try
        {
            // A blank line has no first word and does nothing.
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                case "wait":
                    // Seconds become whole frames by rounding: wait 0.5 runs 30 frames, wait 0.01
                    // runs 1 (0.6 rounded), and zero or a negative value runs none.
                    for (var frames = Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Frame); frames > 0; frames--)
                    {
                        PlayerLoop.RunFrame(Frame);
                    }

                    break;
                // Another side, such as tap up, falls through to the default case and prints
                // unknown command. A bare tap fails on the missing word and prints cannot read.
                case "tap" when words[1] == "left" || words[1] == "right":
                    Input.mouseButtonDown = true;
                    // With a width of 1080 the press lands at x 270 or 810; only the next frame of
                    // a wait sees it, and that frame then clears it.
                    Input.mousePosition = new Vector3(Screen.width * (words[1] == "right" ? 0.75f : 0.25f), 0, 0);
                    break;
                case "click":
                    // Here SendMessage requires a receiver, so a method that no script on the
                    // object has prints a no-receiver line.
                    Named(1).SendMessage(words[2]);
                    break;
                case "hit":
                    var (hit, other) = (Named(1), Named(2));
                    // Only the first object receives OnCollisionEnter, with a Collision naming the
                    // second. Nothing is sent when the pair's layers are ignored, in either order,
                    // as after Physics.IgnoreLayerCollision(9, 12).
                    if (!Physics.GetIgnoreLayerCollision(hit.layer, other.layer))
                        hit.SendMessage("OnCollisionEnter", new Collision(other), SendMessageOptions.DontRequireReceiver);
                    break;
                case "enter":
                case "exit":
                    // The second object's Collider becomes the message argument; an object without
                    // one is reported instead.
                    var collider = Named(2).GetComponent<Collider>() ?? throw new ArgumentException(words[2] + " has no collider");
                    // As with hit, only the first object's scripts are called; the other object
                    // gets no trigger message.
                    Named(1).SendMessage(words[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit", collider, SendMessageOptions.DontRequireReceiver);
                    break;
                case "move":
                    var moved = Named(1).transform;
                    // Only the world x changes, since y and z are read back: move Player 0.5 keeps
                    // the player's height and depth.
                    moved.position = new Vector3(float.Parse(words[2], CultureInfo.InvariantCulture), moved.position.y, moved.position.z);
                    break;
                case "pref":
                    // A whole number is saved as an int and anything else as a string, so pref
                    // best 12 is visible to GetInt, while pref speed 1.5 is stored as text that
                    // GetFloat does not return.
                    if (int.TryParse(words[2], out var number))
                        PlayerPrefs.SetInt(words[1], number);
                    else
                        PlayerPrefs.SetString(words[1], words[2]);
                    break;
                case "show":
                    Console.WriteLine(Show(Named(1)));
                    break;
                case "prefs":
                    // Entries print in key order, because the saved values are kept sorted by key.
                    Console.WriteLine(string.Join(", ", PlayerPrefs.values.Select(p => p.Key + "=" + p.Value)));
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
        {
            // Exceptions thrown inside scripts never arrive here, since the engine prints them
            // when it calls a script. Only these three kinds are caught; any other exception
            // propagates out of Run.
            Console.WriteLine(e is ArgumentException ? e.Message : "cannot read: " + line);
        }
    }

    /// <summary>One line of the object's state and of its components' where it applies.</summary>
    public static string Show(GameObject g)
    {
        var t = g.transform;
        // pos is the world position and rotY is the y Euler angle the rotation was made with,
        // printed in invariant format, for example "Hole: active pos (0, 0, 0) rotY 0 scaleX 0.4"
        // for the hole as Build leaves it.
        var parts = new List<string> {FormattableString.Invariant($"{g.name}: {(g.activeInHierarchy ? "active" : "inactive")} pos {t.position} rotY {t.rotation.eulerAngles.y} scaleX {t.localScale.x}")};
        // Components come in the order they were added; Transform and Collider match no case below
        // and add nothing.
        foreach (var c in g.GetComponents<Component>())
        {
            // The first matching case wins, so the final MonoBehaviour case only catches game
            // scripts.
            switch (c)
            {
                case Text text:
                    parts.Add("text " + text.text);
                    break;
                case TextMesh mesh:
                    parts.Add("text " + mesh.text);
                    break;
                case Image image:
                    parts.Add("sprite " + image.sprite?.name);
                    break;
                case Slider slider:
                    parts.Add(FormattableString.Invariant($"slider {slider.value:0.00}"));
                    break;
                case Animator a:
                    // Triggers come first, then bools as name=value, for example "animator Run
                    // [Jump grounded=True]"; (off) marks a disabled animator.
                    parts.Add($"animator{(a.enabled ? "" : " (off)")} {a.state} [{string.Join(" ", a.triggers.Concat(a.bools.Select(b => b.Key + "=" + b.Value)))}]");
                    break;
                case AudioSource audio:
                    // For example, "audio playing mute 1.25" for a muted source 1.25 seconds into
                    // its clip.
                    parts.Add(FormattableString.Invariant($"audio {(audio.isPlaying ? "playing" : "stopped")}{(audio.mute ? " mute" : "")} {audio.time:0.00}"));
                    break;
                case Renderer renderer:
                    parts.Add("renderer " + (renderer.enabled ? "on" : "off"));
                    break;
                // Any other script shows its class name, such as Hole or ScoreIdentifier, followed
                // by (off) when disabled.
                case MonoBehaviour script:
                    parts.Add(script.GetType().Name + (script.enabled ? "" : " (off)"));
                    break;
            }
        }

        return string.Join(" | ", parts);
    }
}
