/*
 * Drives the example level with the same typed lines Program.Run reads, then checks live objects,
 * animator flags and the exact console text. Each test builds a fresh level in the constructor.
 * Runs are serial because Host, Time, AudioManager.instance and Console are static and shared.
 * Frame counts in the lines set timing: each frame is 0.02 s while timeScale is 1.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays each job on the example's level as the start does, a typed line at a time, then reads
/// the scene and what was printed.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects everything printed during the test: sounds, logs, warnings and gizmo shapes.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Clearing the static AudioManager.instance before Program.Start keeps an instance from an
    /// earlier test out of this level.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(output);
        AudioManager.instance = null;
        Program.Start();
    }

    static void Play(params string[] lines) => Array.ForEach(lines, Program.Run);

    /// <summary>
    /// Looked up by name at each use, so after a restart these find the rebuilt objects, and Enemy
    /// is null once the enemy is removed.
    /// </summary>
    static GameObject Player => Program.Named("Player");

    static GameObject Enemy => Program.Named("Enemy_01");

    static int Health => Player.GetComponent<PlayerScript>().health;

    static Vector2 Velocity => Player.GetComponent<Rigidbody2D>().velocity;

    static bool Flag(GameObject o, string name) => o.GetComponent<Animator>().GetBool(name);

    /// <summary>
    /// True only when all three menu objects have the given active state.
    /// </summary>
    static bool Menu(bool shown) => new[] { "IU", "press__ToEnter", "quitButton" }.All(n => Program.Named(n).activeSelf == shown);

    /// <summary>
    /// Starts, walks under the rail and jumps as the enemy comes, to fall onto it.
    /// </summary>
    static void Stomp() => Play("1 Space", "15", "117 RightArrow", "105", "1 Space", "70");

    [Fact]
    public void SpacePressesTheTitleThenHidesTheMenuAndFreesThePlayer()
    {
        Play("1 Space", "10 RightArrow");
        Assert.True(Flag(Program.Named("press__ToEnter"), "pressed") && Menu(true));
        Assert.Equal(0, Player.transform.position.x);
        Play("5", "10 RightArrow");
        Assert.True(Menu(false) && Player.transform.position.x > 0);
    }

    [Fact]
    public void EscapePausesPlayerAndEnemyAndSpaceResumes()
    {
        Play("1 Space", "15", "1 Escape");
        Vector3 player = Player.transform.position, enemy = Enemy.transform.position;
        Play("20 RightArrow");
        Assert.True(Menu(true) && Time.timeScale == 0);
        Assert.Equal((player, enemy), (Player.transform.position, Enemy.transform.position));
        Play("1 Space", "15", "10 RightArrow");
        Assert.True(Menu(false) && Player.transform.position.x > player.x && Enemy.transform.position.x != enemy.x);
    }

    [Fact]
    public void EscapeOnTheTitleDoesNothing()
    {
        Play("1 Escape", "20");
        Assert.True(Menu(true) && Time.timeScale == 1);
        // The enemy walks even on the title screen: 21 frames at speed 1 move it 21 × 0.02 = 0.42
        // from x = 9.
        Assert.Equal(9.42f, Enemy.transform.position.x, 3);
    }

    [Fact]
    public void ClickingQuitLogsAndEndsThePlayer()
    {
        Play("5 Mouse0");
        // Mouse0 is down on the first frame only. Quitting there stops the loop, so one step of
        // 0.02 s passes and the other four frames never run.
        Assert.Equal("sound: theme\nhas quit game\n", output.ToString());
        Assert.True(Host.quit && Time.time == 0.02f);
    }

    [Fact]
    public void ArrowsRunAtSpeedAndTurnThePlayer()
    {
        Play("1 Space", "15", "11 RightArrow");
        // 0.6 is ten steps of 3 × 0.02 across the eleven frames.
        Assert.Equal(0.6f, Player.transform.position.x, 3);
        Assert.Equal(1, Player.GetComponent<Animator>().GetFloat("speed"));
        Play("11 LeftArrow");
        Assert.Equal((-3, -1), (Velocity.x, Player.transform.localScale.x));
    }

    [Fact]
    public void SpaceJumpsRisesFallsAndLands()
    {
        Play("1 Space", "15", "1 Space");
        Assert.Equal(8, Velocity.y);
        Assert.Contains("sound: playerJump", output.ToString());
        Play("20");
        Assert.True(Flag(Player, "jump") && !Flag(Player, "falling"));
        Play("40");
        Assert.True(Flag(Player, "falling") && !Flag(Player, "jump"));
        Play("30");
        // 0.5 is the ground top at 0 plus half the player's height, where Physics2D.Step sets a
        // landing body.
        Assert.Equal(0.5f, Player.transform.position.y);
        Assert.False(Flag(Player, "jump") || Flag(Player, "falling"));
    }

    [Fact]
    public void FallingOntoTheEnemyHurtsItAndBouncesThePlayer()
    {
        Stomp();
        Assert.Contains("sound: enemiesHit", output.ToString());
        Assert.Equal(0, Enemy.GetComponent<Enemy_01>().health);
        Assert.True(Flag(Enemy, "hit") && Velocity.y > 7);
    }

    [Fact]
    public void TheEnemyTurnsAtEachEndOfItsRail()
    {
        Play("150");
        Assert.Equal(-180, Enemy.transform.eulerAngles.y);
        // The turn comes before x = 12, the rail's right end, since the probe reaches 0.6 past the
        // enemy's centre.
        Assert.InRange(Enemy.transform.position.x, 10.5f, 11.5f);
        Play("250");
        Assert.Equal(0, Enemy.transform.eulerAngles.y);
        Assert.InRange(Enemy.transform.position.x, 6.5f, 7.5f);
    }

    [Fact]
    public void WalkingIntoTheEnemyHurtsStunsAndGuardsForASecond()
    {
        // After one hit, health holds at 2 through 45 more frames and is 1 by 55.
        Play("1 Space", "15", "152 RightArrow", "1");
        Assert.Equal(2, Health);
        Assert.Contains("sound: PlayerDeath", output.ToString());
        Assert.True(Flag(Player, "hit") && Velocity.x == 0 && Player.tag == "Untagged");
        Play("25");
        Assert.False(Flag(Player, "hit"));
        Play("20");
        Assert.Equal(2, Health);
        Play("10");
        Assert.Equal(1, Health);
    }

    [Fact]
    public void AtNoHealthTheEnemyUntagsDiesAndIsGone()
    {
        Stomp();
        Assert.True(Enemy.tag == "Untagged" && Flag(Enemy, "death"));
        Play("40");
        Assert.NotNull(Enemy);
        Play("10");
        Assert.Null(Enemy);
    }

    [Fact]
    public void TheDamageBoxHurtsOnceThenIsGone()
    {
        // Running left reaches the damage box at x = -4.
        Play("1 Space", "15", "60 LeftArrow");
        Assert.Equal(2, Health);
        Assert.Contains("sound: PlayerDeath", output.ToString());
        Assert.Null(Program.Named("DamageTouchBox"));
    }

    [Fact]
    public void DeathRestartsTheLevelKeepingTheFirstAudioManager()
    {
        Play("1 Space", "15", "117 RightArrow", "241");
        AudioManager first = AudioManager.instance;
        Vector3 position = Player.transform.position;
        Play("35 RightArrow Space");
        Assert.True(Flag(Player, "dead") && Player.transform.position.Equals(position));
        Play("25");
        Assert.True(Health == 3 && Menu(true) && Player.transform.position.x == 0);
        // After the restart exactly one live AudioManager remains, and it is the one from before.
        Assert.Same(first, Host.objects.Select(o => o.GetComponent<AudioManager>()).Single(a => a));
    }

    [Fact]
    public void EachSoundGetsASourceThemePlaysAndUnknownNamesWarn()
    {
        Play("1");
        AudioManager audio = AudioManager.instance;
        Assert.Equal(4, audio.sounds.Select(s => s.source).Distinct().Count());
        Assert.Equal(audio.sounds.Select(s => s.name), audio.sounds.Select(s => s.source.clip.name));
        audio.Play("nothing");
        Assert.Equal("sound: theme\nwarning: Soundnothingnot found!\n", output.ToString());
    }

    [Fact]
    public void GizmosDrawEachScriptsCheckAreas()
    {
        Play("gizmos");
        // The shapes print in list order (player, enemy, box), at the child points and radii Level
        // set.
        Assert.Equal("sphere blue at (0, 0) radius 0.1\nsphere green at (0, 0) radius 0.2\nray green from (9.6, 0.5) by (0, -1)\n"
            + "sphere red at (9.6, 1) radius 0.3\ncube green at (-4, 0.5) size (1, 1)\n", output.ToString());
    }
}
