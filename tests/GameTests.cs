using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The tests share the running scene and the scripts' static fields: one at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Clear drops every object, pending destruction and remembered touch that an earlier test
        // left behind.
        Engine.Clear();
        System.Console.SetOut(output);
        Input.held.Clear();
        // The camera test tilts gravity sideways; left alone, later tests would drift in x.
        Physics2D.gravity = new Vector2(0, -9.81f);
        LayerMask.names[9] = "Gem";
        // These static fields survive Engine.Clear. They are zeroed so that a flag or countdown
        // from an earlier test does not carry over.
        Catastrophe.on = Player.flip = false;
        Player.sdelay = Player.msgdelay = 0;
    }

    /// <summary>
    /// Holds exactly the given keys, or none, for that many frames. GetKeyDown fires only in the
    /// first of them, and only for a key not held in the frame before.
    /// </summary>
    static void Hold(int frames, params KeyCode[] keys)
    {
        Input.held.Clear();
        Input.held.UnionWith(keys);
        Engine.Run(frames);
    }

    string Heard()
    {
        string heard = output.ToString();
        output.GetStringBuilder().Clear();
        return heard;
    }

    /// <summary>
    /// The floor spans x -20 to 20 with its top at y 0, so the player at y 0.5 rests on it. Two
    /// frames let Start run and the player settle.
    /// </summary>
    static Player Standing()
    {
        Level.Solid("floor", 0, -1, 40, 2);
        Player p = Level.MakePlayer(0, 0.5f);
        Engine.Run(2);
        return p;
    }

    /// <summary>
    /// Instantiate names copies with a (Clone) suffix, so "pow(Clone)" finds a spawned pow.
    /// </summary>
    static bool InScene(string name) => Engine.scene.Any(g => g.name == name);

    [Fact]
    public void ArrowsWalkUpToMaxSpeedFacingTheWayAndThePlayerStopsAfterLettingGo()
    {
        Player p = Standing();
        var body = p.GetComponent<Rigidbody2D>();
        Hold(30, KeyCode.LeftArrow);
        // Within 0.1 of full speed to the left after 30 frames.
        Assert.InRange(body.velocity.x, -p.maxSpeed, 0.1f - p.maxSpeed);
        Assert.True(p.GetComponent<SpriteRenderer>().flipX);
        Hold(60);
        Assert.Equal(0, body.velocity.x);
    }

    [Fact]
    public void ZJumpsOnceFromTheGroundAndLandingOnLevelGivesAPowAndSounds()
    {
        Player p = Standing();
        var animator = p.GetComponent<Animator>();
        Hold(2, KeyCode.Z);
        float lift = p.GetComponent<Rigidbody2D>().velocity.y;
        Assert.True(lift > 10 && !animator.GetBool("OnGround"));
        // One frame with Z let go, so the next Z is a fresh press; in the air it must not add
        // lift.
        Hold(1);
        Hold(2, KeyCode.Z);
        Assert.True(p.GetComponent<Rigidbody2D>().velocity.y < lift);
        Heard();
        for (int i = 0; i < 400 && !animator.GetBool("OnGround"); i++) Engine.Frame();
        Assert.True(animator.GetBool("OnGround") && InScene("pow(Clone)"));
        // The hit line comes before the thud line.
        Assert.Matches("play hit.*\n.*play thud", Heard());
    }

    [Fact]
    public void LandingOnWhatIsNotLevelLeavesThePlayerInTheAir()
    {
        // The crate has no body and no Level tag. Its top is at y 0.5, so the player's centre
        // stops at y 1.
        Level.Box("crate", 0, 0, 4, 1);
        Player p = Level.MakePlayer(0, 3);
        Engine.Run(100);
        Assert.Equal(1, p.transform.position.y, 2);
        Assert.False(p.GetComponent<Animator>().GetBool("OnGround"));
    }

    [Fact]
    public void HoldingXLandsTwoHitsAPunchLoopOnWhatIsInFrontOnlyWithCanPunch()
    {
        Player p = Standing();
        // At x 1.5 the block's left edge, 1.0, sits just beyond the player's right edge at 0.5, in
        // front of it.
        Destrictible block = Level.Block("block", 1.5f);
        block.gameObject.layer = 10;
        block.hp = 100;
        Hold(100, KeyCode.X);
        Assert.Equal(100, block.hp);
        p.canPunch = true;
        Hold(100, KeyCode.X);
        Assert.InRange(100 - block.hp, 6, 8);
        Assert.True(InScene("pow(Clone)") && InScene("scraps(Clone)"));
        Assert.Contains("play punch", Heard());
    }

    [Fact]
    public void ThirdPunchAtHpTwoDestroysABlockThatDropsItsSpawnOrFliesTwiceAsHardAndFallsThrough()
    {
        GameObject gem = Level.Prefab(Level.Box("gem", 0, 0));
        Destrictible plain = Level.Block("plain", 0), spawner = Level.Block("spawner", 5, gem), trap = Level.Block("trap", 10);
        spawner.gameObject.AddComponent<Tanknemy>();
        trap.gameObject.layer = 10;
        for (int i = 0; i < 4; i++)
            foreach (Destrictible d in new[] { plain, spawner, trap }) d.Punch(false, 8, 1);
        // Over four rounds, each of the three blocks is destroyed once.
        Assert.Equal(3, Regex.Matches(Heard(), "play destroy").Count);
        Assert.Equal((40f, 32f, 0f), (plain.GetComponent<Rigidbody2D>().velocity.y, spawner.GetComponent<Rigidbody2D>().velocity.y, trap.GetComponent<Rigidbody2D>().velocity.y));
        // Destroy takes effect only at the end of a frame.
        Engine.Frame();
        Assert.True(Engine.scene.Count(g => g.name == "gem(Clone)") == 1 && plain.GetComponent<Collider2D>().isTrigger);
        Assert.Null(spawner.GetComponent<Enemy>());
    }

    [Fact]
    public void WallPunchingFreesAKinematicLayer8WallOnlyWithFistWall()
    {
        Player p = Standing();
        p.canPunch = true;
        GameObject wall = Level.Solid("wall", 1.5f, 1.5f, 1, 3);
        wall.layer = 8;
        Hold(30, KeyCode.X);
        Assert.True(wall.GetComponent<Rigidbody2D>().isKinematic);
        p.fistWall = true;
        Hold(30, KeyCode.X);
        Assert.False(wall.GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(wall.GetComponent<Rigidbody2D>().velocity.y > 10);
    }

    [Fact]
    public void AGemWithinHalfAUnitIsCountedOnceRemovedAndShown()
    {
        Player p = Standing();
        // The near gem's edge is 0.6 - 0.25 = 0.35 from the player's centre and the far gem's is
        // 1.25, so only the near one lies within half a unit. The third box is as near but stays
        // on layer 0, not the Gem layer 9.
        GameObject near = Level.Box("gem", 0.6f, 0.5f, 0.5f, 0.5f, true), far = Level.Box("gem", 1.5f, 0.5f, 0.5f, 0.5f, true);
        near.layer = far.layer = 9;
        Level.Box("not a gem", -0.6f, 0.5f, 0.5f, 0.5f, true);
        Engine.Run(3);
        Assert.Equal(1, p.gems);
        Assert.True(!near && far && InScene("not a gem"));
        Assert.Contains(" 1", GUI.labels);
    }

    [Fact]
    public void ChestsStackStatsTurnFlagsOnShowTheirTextAndGoButOnlyForThePlayer()
    {
        Player p = Standing();
        p.canPunch = true;
        // Both the first and second chests overlap the player. The third overlaps only the rock
        // block at x 5, so its staying shows that only the player opens a chest.
        Chest first = Level.Box("chest", 0, 0.6f, 1, 1, true).AddComponent<Chest>(), second = Level.Box("chest", 0, 0.6f, 1, 1, true).AddComponent<Chest>(), untouched = Level.Box("chest", 5, 0.6f, 1, 1, true).AddComponent<Chest>();
        first.speed = first.jump = first.acc = first.php = 1;
        second.speed = 2;
        second.wall = true;
        second.text = "more";
        Level.Block("rock", 5);
        Engine.Run(2);
        Assert.Equal((7f, 2f, 2, 19f, true, true), (p.maxSpeed, p.acceleration, p.fistPower, p.jumpForce, p.fistWall, p.canPunch));
        Assert.True(!first && !second && untouched);
        Assert.Contains("more", GUI.labels);
    }

    [Fact]
    public void BelowMinus100ItIsGameOverAndTheMusicChangesOnce()
    {
        Player p = Level.MakePlayer(0, -101);
        Engine.Run(3);
        Assert.Equal(new[] { " 0", "Game Over", "Press R to restart" }, GUI.labels);
        // Over three frames the music stops, the other music starts and the fall sound plays, each
        // exactly once.
        Assert.Equal("stop music|play othermusic|play fall", string.Join("|", Regex.Matches(Heard(), @"(stop|play) \w+").Select(m => m.Value)));
    }

    [Fact]
    public void RReloadsTheLevel()
    {
        // SceneManager.scenes is static, so Build is added only once however many times this test
        // runs.
        if (SceneManager.scenes.Count == 0) SceneManager.scenes.Add(Level.Build);
        SceneManager.LoadScene(0);
        // The load happens at the start of the first frame.
        Engine.Run(2);
        Player first = Level.player;
        first.transform.position = new Vector3(30, -50, 0);
        Catastrophe.on = true;
        Hold(3, KeyCode.R);
        // The old player is destroyed by the reload, and the flag is reset.
        Assert.False(first || Catastrophe.on);
        Assert.Equal(3, Level.player.transform.position.x, 1);
    }

    [Fact]
    public void CameraSnapsToScreensThenEasesOutWhenIdleOrOnCatastropheAndCanTurnGravity()
    {
        GameObject camera = new GameObject("camera");
        Camera lens = camera.AddComponent<Camera>();
        FollowPlayer follow = camera.AddComponent<FollowPlayer>();
        follow.target = new GameObject("target").transform;
        Engine.Frame();
        follow.target.position = new Vector3(30, 10, 0);
        // 750 frames at 0.02 are 15 seconds. (24, 13.5) is the middle of the span x 16 to 32, y 9
        // to 18, which holds the target at (30, 10).
        Engine.Run(750);
        Assert.Equal((24f, 13.5f, 4.5f), (camera.transform.position.x, camera.transform.position.y, lens.orthographicSize));
        // With the target still, the camera drifts right and zooms out.
        Engine.Run(10);
        Assert.True(camera.transform.position.x > 24 && lens.orthographicSize > 4.5f);
        follow.target.position = new Vector3(10, 0, 0);
        Catastrophe.on = true;
        // With the catastrophe on, the camera does not go back toward the target.
        Engine.Run(2);
        Assert.True(camera.transform.position.x > 24);
        follow.catastrophe = true;
        Engine.Frame();
        float before = Physics2D.gravity.x;
        Engine.Run(50);
        // A rise of about 0.175 over 50 frames is about 0.0035 per frame.
        Assert.InRange(Physics2D.gravity.x - before, 0.17f, 0.18f);
    }

    [Fact]
    public void CatastropheSaysRunAndFreesTheLevelPiecesItsCircleReachesWhichThenGo()
    {
        GameObject near = Level.Solid("near", 0, -1, 2, 2), far = Level.Solid("far", 10, -1, 2, 2);
        GameObject disaster = new GameObject("catastrophe");
        disaster.AddComponent<CircleCollider2D>().isTrigger = true;
        disaster.AddComponent<Catastrophe>();
        disaster.transform.position = new Vector3(0, 1, 0);
        // After 40 frames "Run!" shows, but nothing is freed yet; by 50 frames the near piece is
        // free while the far one stays kinematic.
        Engine.Run(40);
        Assert.True(Player.message == "Run!" && !Catastrophe.on && near.GetComponent<Rigidbody2D>().isKinematic);
        Engine.Run(10);
        Assert.True(Catastrophe.on && !near.GetComponent<Rigidbody2D>().isKinematic && far.GetComponent<Rigidbody2D>().isKinematic);
        Engine.Run(110);
        Assert.False(near);
    }

    [Fact]
    public void SpiderHopsEvery300StepsJumpnemyBouncesOffLevelAndTanknemyTurnsEveryDistancePlusOne()
    {
        Level.Solid("floor", 0, -1, 40, 2);
        // The spider and the tank have no collider, and all three have gravity scale 0, so only
        // the scripts change their speeds.
        Rigidbody2D spider = Level.Body(new GameObject("spider"), false, 0), jumper = Level.Body(Level.Box("jumper", 5, 3), false, 0), tank = Level.Body(new GameObject("tank"), false, 0);
        spider.gameObject.AddComponent<EnemySpider>();
        jumper.gameObject.AddComponent<Jumpnemy>();
        tank.gameObject.AddComponent<Tanknemy>();
        Engine.Frame();
        Assert.Equal((2f, 0f), (jumper.position.y, tank.velocity.x));
        Engine.Run(62);
        Assert.Equal(0.5f, jumper.position.y);
        Engine.Frame();
        Assert.Equal(1.5f, jumper.position.y);
        Engine.Run(38);
        // After 102 frames in all (1 + 62 + 1 + 38) the tank moves at +100, and the 103rd frame
        // turns it to -100.
        Assert.Equal(100, tank.velocity.x);
        Engine.Frame();
        Assert.Equal(-100, tank.velocity.x);
        // By this point 301 frames have run; with no gravity nothing slows the spider, and the
        // next frame roughly doubles its upward speed.
        Engine.Run(198);
        Assert.InRange(spider.velocity.y, 8, 10);
        Engine.Frame();
        Assert.InRange(spider.velocity.y, 16, 20);
    }

    [Fact]
    public void AScrapIsScaledFlungAwayFromThePlayersFacingAndLosesItsJunkScript()
    {
        foreach (bool facingLeft in new[] { false, true })
        {
            Player.flip = facingLeft;
            Rigidbody2D body = Level.Body(new GameObject("scrap"), false, 0);
            body.gameObject.AddComponent<Junk>();
            Engine.Frame();
            Assert.InRange(body.transform.localScale.x, 0.2f, 1);
            Assert.Equal(facingLeft, body.velocity.x > 0);
            // The Junk script removes itself after a single frame.
            Assert.Null(body.GetComponent<Junk>());
        }
    }

    [Fact]
    public void BackgroundDriftsLeftAndJumps192RightPastFlipzone()
    {
        // It drifts 0.01 per frame: -47.99, then -48.00; the third step passes -48, so -48.01 +
        // 192 gives 143.99.
        GameObject background = Level.Thing("background", -47.98f, 0);
        background.AddComponent<BgScroll>();
        Engine.Frame();
        Assert.Equal(-47.99f, background.transform.position.x, 3);
        Engine.Run(2);
        Assert.Equal(144f - 0.01f, background.transform.position.x, 3);
    }

    [Fact]
    public void MusicTriggerTogglesItsSourceOnceForThePlayerOnly()
    {
        Player p = Standing();
        AudioSource source = Level.Box("music trigger", 0, 0.6f, 1, 1, true).AddComponent<AudioSource>();
        AudioSource other = Level.Box("other trigger", 5, 0.6f, 1, 1, true).AddComponent<AudioSource>();
        source.gameObject.AddComponent<MusicTrigger>();
        other.gameObject.AddComponent<MusicTrigger>();
        Level.Block("rock", 5);
        Engine.Run(2);
        // Lifted to y 5, the player falls back into the trigger within about 48 frames. That
        // second entry must not toggle the source off, and the rock entering the other trigger
        // must not start it.
        p.transform.position = new Vector3(0, 5, 0);
        Engine.Run(60);
        Assert.True(source.isPlaying && !other.isPlaying);
    }

    [Fact]
    public void ADelayedSoundIsSkippedWhileAnEarlierDelayedOnesCountdownRunsAndUndelayedOnesAlwaysPlay()
    {
        Player p = Standing();
        Heard();
        // The jump starts a 20-frame countdown. Both delayed gem sounds are skipped during it,
        // while the undelayed hit plays; after 20 frames a delayed gem plays again.
        foreach (var (name, delay) in new[] { ("jump", 20), ("gem", 2), ("hit", 0), ("gem", 2) }) Player.Sfx(name, p.transform.position, delay);
        Engine.Run(20);
        Player.Sfx("gem", p.transform.position, 2);
        Assert.Equal("jump hit gem", string.Join(" ", Regex.Matches(Heard(), @"play (\w+)").Select(m => m.Groups[1].Value)));
    }
}
