// The start: does the engine's part for the game scripts on the stand-in in stubs/UnityEngine.
// Builds the level as scene 0, holds the keys that standard input names, and prints what the
// scripts log, what the speakers play and, after each input line, a status line.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Level
{
    /// <summary>
    /// Build sets these, so after a reload they point at the new objects; Main reads them for the
    /// status line.
    /// </summary>
    public static Player player;
    public static FollowPlayer follow;

    /// <summary>An object with a blank sprite; w and h scale its 1 by 1 box.</summary>
    public static GameObject Thing(string name, float x, float y, float w = 1, float h = 1)
    {
        var g = new GameObject(name);
        g.transform.position = new Vector3(x, y, 0);
        g.transform.localScale = new Vector3(w, h, 1);
        g.AddComponent<SpriteRenderer>();
        return g;
    }

    public static GameObject Box(string name, float x, float y, float w = 1, float h = 1, bool trigger = false)
    {
        GameObject g = Thing(name, x, y, w, h);
        // The collider's 1 by 1 size is scaled by w and h, so the box covers w by h around (x, y);
        // a trigger reports touches instead of being pushed out.
        g.AddComponent<BoxCollider2D>().isTrigger = trigger;
        return g;
    }

    public static Rigidbody2D Body(GameObject g, bool kinematic = false, float gravityScale = 1)
    {
        var b = g.AddComponent<Rigidbody2D>();
        b.isKinematic = kinematic;
        b.gravityScale = gravityScale;
        return b;
    }

    /// <summary>A piece of the level: tagged Level, kinematic until the catastrophe frees it.</summary>
    public static GameObject Solid(string name, float x, float y, float w, float h)
    {
        GameObject g = Box(name, x, y, w, h);
        g.tag = "Level";
        Body(g, true);
        return g;
    }

    public static Destrictible Block(string name, float x, GameObject spawn = null)
    {
        // At y 0.5 a unit box rests on the ground pieces, whose tops are at y 0; a gravity scale
        // of 8 makes it fall fast.
        GameObject g = Box(name, x, 0.5f);
        Body(g, false, 8);
        Destrictible d = g.AddComponent<Destrictible>();
        d.spawn = spawn;
        return d;
    }

    /// <summary>Kept out of the running scene; Instantiate puts copies into it.</summary>
    public static GameObject Prefab(GameObject g)
    {
        // The constructor has already added g to the scene, so it is taken out here; its
        // components then get no Start or updates, and no search finds its collider.
        Engine.scene.Remove(g);
        return g;
    }

    public static Player MakePlayer(float x, float y)
    {
        GameObject p = Box("player", x, y);
        Body(p);
        // The first matching state wins, so the order matters: with OnGround false the jump state
        // is picked even while Punching is true, and idle, which has no parameter, catches every
        // other case.
        p.AddComponent<Animator>().controller = new[]
        {
            ("player_jump", 0.5f, "OnGround", false), ("player_punch", 0.5f, "Punching", true),
            ("player_walk", 0.5f, "Walking", true), ("player_idle", 1f, (string)null, false)
        };
        Player player = p.AddComponent<Player>();
        player.pow = Prefab(Thing("pow", 0, 0));
        // Instantiate copies components memberwise, so each copy gets the frames set here.
        player.pow.AddComponent<Euthanise>().frames = 10;
        player.scraps = Prefab(Thing("scraps", 0, 0, 0.5f, 0.5f));
        Body(player.scraps);
        player.scraps.AddComponent<Junk>();
        player.scraps.AddComponent<Euthanise>().frames = 50;
        player.gem = new Sprite();
        player.music = new GameObject("music").AddComponent<AudioSource>();
        player.othermusic = new GameObject("othermusic").AddComponent<AudioSource>();
        return player;
    }

    public static void Build()
    {
        // Names layer 9, so that LayerMask.GetMask("Gem") gives 1 << 9, which is 512.
        LayerMask.names[9] = "Gem";
        // Centres at x 2, 6, ..., 94 with width 4 tile the floor from x 0 to 96, with its top at y
        // 0.
        for (int i = 0; i < 24; i++) Solid("ground " + i, i * 4 + 2, -1, 4, 2);
        Solid("left wall", -1, 5, 2, 12);
        player = MakePlayer(3, 0.5f);
        player.music.Play();
        GameObject camera = Thing("camera", 3, 0.5f);
        camera.AddComponent<Camera>().orthographicSize = 4.5f;
        follow = camera.AddComponent<FollowPlayer>();
        follow.target = player.transform;
        Thing("background", 8, 4.5f, 64, 9).AddComponent<BgScroll>();

        Box("chest", 6, 0.6f, 1, 1, true).AddComponent<Chest>().punch = true;
        Block("block", 12);
        for (int x = 22; x < 25; x++) Box("gem", x, 0.6f, 0.5f, 0.5f, true).layer = 9;
        Chest second = Box("big chest", 28, 0.6f, 1, 1, true).AddComponent<Chest>();
        second.wall = true;
        second.php = 1;
        second.speed = 2;
        Solid("loose wall", 34, 1.5f, 1, 3).layer = 8;
        Block("trap", 42).gameObject.layer = 10;
        // This gem is out of the scene, so it shows up only as a copy dropped by the block at 48.
        GameObject gem = Prefab(Box("gem", 0, 0, 0.5f, 0.5f, true));
        gem.layer = 9;
        Block("gem block", 48, gem);
        Block("spider", 56).gameObject.AddComponent<EnemySpider>();
        Solid("ceiling", 66, 6.5f, 3, 1);
        Block("jumper", 66).gameObject.AddComponent<Jumpnemy>().GetComponent<Rigidbody2D>().gravityScale = 0;
        Solid("pen", 70, 1, 1, 2);
        Block("tank", 74).gameObject.AddComponent<Tanknemy>();
        Solid("pen", 78, 1, 1, 2);
        Box("music trigger", 84, 0.6f, 1, 1, true).AddComponent<AudioSource>().gameObject.AddComponent<MusicTrigger>();
        // Only copies of this run; the odd block at 90 carries it as its spawn.
        GameObject disaster = Prefab(new GameObject("catastrophe"));
        disaster.AddComponent<CircleCollider2D>().isTrigger = true;
        disaster.AddComponent<Catastrophe>();
        Block("odd block", 90, disaster);
    }

    public static void Main()
    {
        SceneManager.scenes.Add(Build);
        // LoadScene only marks scene 0 as pending. Build runs at the start of the first frame, so
        // a ? line before any frame lists nothing.
        SceneManager.LoadScene(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A line holds keys and an optional frame count, as in RightArrow+Z 30; - holds no
            // key, and the count defaults to 1.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "?")
            {
                foreach (GameObject g in Engine.scene) Console.WriteLine($"  {g.name} {g.transform.position}");
                continue;
            }
            // Keys stay held only for this line's frames. A key also held on the line before does
            // not count as newly pressed, because Input.last still holds it.
            Input.held.Clear();
            // Enum.Parse is case-sensitive and throws for a name that is not a KeyCode value.
            if (words[0] != "-") foreach (string key in words[0].Split('+')) Input.held.Add(Enum.Parse<KeyCode>(key));
            Engine.Run(words.Length > 1 ? int.Parse(words[1]) : 1);
            // Positions print as x and y with two decimals; the labels are the ones drawn in the
            // last frame.
            Console.WriteLine($"frame {Engine.frame}: player {player.transform.position} camera {follow.transform.position}" +
                $" size {follow.GetComponent<Camera>().orthographicSize:0.00} screen [{string.Join(" | ", GUI.labels)}]");
        }
    }
}
