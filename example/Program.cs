// The host's part, which a Unity scene and player loop would do: builds the one level in code and
// plays it on lines of standard input, "<frames> [KeyCode ...]" or "gizmos".
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the scene "Level", runs frames on typed keys and prints the state after each line.
/// </summary>
public static class Program
{
    /// <summary>
    /// Layer numbers that the masks below turn into bits. For example, whatIsGround is 1 &lt;&lt; 8
    /// | 1 &lt;&lt; 9 = 768, so both the ground and the rail count as footing for the player, while
    /// the enemy's rail mask sees layer 9 alone.
    /// </summary>
    const int Ground = 8, Rails = 9, PlayerLayer = 10, Enemies = 11;

    /// <summary>
    /// Start builds the level before any input is read. The loop ends at end of input or once
    /// Host.quit is set. The state is printed after every line, including one that couldn't be
    /// read.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            Run(line);
            Console.WriteLine(State());
        }
    }

    /// <summary>
    /// The level must be registered before Host.Start, because Host.Start ends by calling
    /// scenes[name]. The same entry lets a later LoadScene("Level") rebuild the level.
    /// </summary>
    public static void Start()
    {
        Host.scenes["Level"] = Level;
        Host.Start("Level");
    }

    // Mouse0 clicks the quit button while it is shown.
    public static void Run(string line)
    {
        // Empty entries are dropped, so repeated spaces don't make empty words.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The gizmos line runs no frame. It calls OnDrawGizmosSelected on each script of each
        // active object, in list order.
        if (line.Trim() == "gizmos")
        {
            Host.Send("OnDrawGizmosSelected");
            return;
        }
        // The whole line is rejected, with no frame run, if the count isn't an int or any key
        // isn't the exact name of a KeyCode. A count of zero or less parses but runs nothing.
        if (words.Length == 0 || !int.TryParse(words[0], out int frames) || !words.Skip(1).All(w => Enum.IsDefined(typeof(KeyCode), w)))
        {
            Console.WriteLine("can't read: " + line);
            return;
        }
        // The same keys are held for every frame of the line. Host.Frame counts a key as down only
        // if the previous frame didn't hold it, so "1 Space" followed by "1 Space" gives one
        // press, not two.
        KeyCode[] keys = words.Skip(1).Select(Enum.Parse<KeyCode>).ToArray();
        for (int i = 0; i < frames && !Host.quit; i++)
        {
            Host.Frame(keys);
            // The click is checked after the frame, against the button's activeSelf as that
            // frame's Update left it.
            GameObject button = Named("quitButton");
            if (Input.GetKeyDown(KeyCode.Mouse0) && button.activeSelf)
            {
                button.GetComponent<Quit>().DoQuit();
            }
        }
    }

    /// <summary>
    /// Returns the first object in the host's list with this name, or null. Destroyed objects leave
    /// the list at the end of their frame.
    /// </summary>
    public static GameObject Named(string name)
    {
        return Host.objects.Find(o => o.name == name);
    }

    static string State()
    {
        Game_Manager manager = Named("Game_Manager").GetComponent<Game_Manager>();
        GameObject player = Named("Player");
        // Only Animator parameters whose value is boolean true are named here; float parameters
        // never appear.
        string flags = string.Join(",", player.GetComponent<Animator>().parameters.Where(p => p.Value is true).Select(p => p.Key));
        // Where(e => e) uses the implicit bool of Object, so destroyed enemies are skipped.
        string enemies = string.Concat(Host.objects.Select(o => o.GetComponent<Enemy_01>()).Where(e => e)
            .Select(e => $" enemy {e.transform.position} health {e.health}"));
        return $"t {Time.time:0.00} menu {manager.IU.activeSelf} started {manager.startGame} player {player.transform.position}"
            + $" v {player.GetComponent<Rigidbody2D>().velocity} health {player.GetComponent<PlayerScript>().health}"
            + $" {player.tag} [{flags}]{enemies} box {Named("DamageTouchBox") != null}";
    }

    /// <summary>
    /// Runs on every load of "Level". Host.Frame wakes new scripts in list order, calling every
    /// Awake before any Start, so the creation order here sets the call order.
    /// </summary>
    static void Level()
    {
        new GameObject("AudioManager").AddComponent<AudioManager>().sounds = new[]
        {
            Sound("theme", 0.5f, true), Sound("playerJump", 1, false), Sound("PlayerDeath", 1, false), Sound("enemiesHit", 1, false)
        };
        GameObject ui = new GameObject("IU"), press = new GameObject("press__ToEnter"), quit = new GameObject("quitButton");
        press.AddComponent<Animator>();
        quit.AddComponent<Quit>();
        // The ground spans x from -10 to 30 with its top at y = 0. The rail spans x from 6 to 12
        // with its top at 0.5.
        Box("Ground", Ground, 10, -0.5f, 40, 1);
        Box("Rail", Rails, 9, 0.25f, 6, 0.5f);

        // A 1 by 1 box centred at y = 0.5 rests with its bottom on the ground top at 0.
        GameObject player = Box("Player", PlayerLayer, 0, 0.5f, 1, 1);
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        PlayerScript p = player.AddComponent<PlayerScript>();
        p.speed = 3;
        p.jumpForce = 8;
        p.health = 3;
        p.damage = 1;
        // Both points sit at the player's bottom edge. Their x would flip with the sign of the
        // player's localScale.x, but with x = 0 they stay put.
        p.groundCheck = Child(player, "groundCheck", 0, -0.5f);
        p.footDamage = Child(player, "footDamage", 0, -0.5f);
        p.checkRadius = 0.1f;
        p.hitcheckRadius = 0.2f;
        p.whatIsGround = 1 << Ground | 1 << Rails;
        p.whatIsBox = 1 << Enemies;
        p.timeToRestart = 1;

        GameObject managerObject = new GameObject("Game_Manager");
        Game_Manager manager = managerObject.AddComponent<Game_Manager>();
        manager.IU = ui;
        manager.press__ToEnter = press;
        manager.quitButton = quit;
        manager.myPlayerScript = player;
        p.mygameManager = managerObject;

        // Centred at y = 1, so its bottom sits on the rail top at 0.5.
        GameObject enemy = Box("Enemy_01", Enemies, 9, 1, 1, 1);
        enemy.tag = "Enemy";
        enemy.AddComponent<Animator>();
        Enemy_01 e = enemy.AddComponent<Enemy_01>();
        e.speed = 1;
        e.distance = 1;
        // Transform.position multiplies the local x by the cosine of the parent's y angle. At 0°
        // this probe is at 9.6; at 180° it moves to 8.4, ahead of the turned enemy.
        e.groundDetection = Child(enemy, "groundDetection", 0.6f, -0.5f);
        e.whatIstheRails = 1 << Rails;
        e.whatIsPlayer = 1 << PlayerLayer;
        e.hitRadius = 0.3f;
        e.hitsPherePosition = Child(enemy, "hitsPherePosition", 0.6f, 0);
        e.damage = 1;
        e.health = 1;

        // This object has no BoxCollider2D, so physics and the overlap queries never see it.
        DamageTouchBox box = new GameObject("DamageTouchBox").AddComponent<DamageTouchBox>();
        box.transform.localPosition = new Vector3(-4, 0.5f, 0);
        box.boxScale = new Vector2(1, 1);
        box.whatIsSolid = 1 << PlayerLayer;
        box.damage = 1;
    }

    /// <summary>
    /// Each sound gets its own clip carrying the sound's name, with pitch 1.
    /// </summary>
    static Sound Sound(string name, float volume, bool loop)
    {
        return new Sound { name = name, clip = new AudioClip { name = name }, volume = volume, pitch = 1, loop = loop };
    }

    /// <summary>
    /// Without a Rigidbody2D, Physics2D.Step treats the box as ground that bodies land on.
    /// </summary>
    static GameObject Box(string name, int layer, float x, float y, float width, float height)
    {
        GameObject o = new GameObject(name);
        o.layer = layer;
        o.transform.localPosition = new Vector3(x, y, 0);
        o.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return o;
    }

    /// <summary>
    /// The child is a separate object in the host's list. Host.Kill destroys it along with the
    /// parent whose transform it names.
    /// </summary>
    static Transform Child(GameObject parent, string name, float x, float y)
    {
        Transform t = new GameObject(name).transform;
        t.parent = parent.transform;
        t.localPosition = new Vector3(x, y, 0);
        return t;
    }
}
