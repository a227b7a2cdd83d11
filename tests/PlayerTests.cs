/*
 * Drives the player in the example level with held keys, mouse clicks and direct changes to its
 * Rigidbody2D. It checks walking and flying, the laser, the congratulation labels, contact damage
 * and the shedding of parts. Labels are counted from the captured screen text, so each count
 * includes every label printed since the level loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 8 to 12: the player's moves, laser, tricks, contact damage and shed parts.</summary>
public class PlayerTests
{
    static Rigidbody2D Body => World.Player.GetComponent<Rigidbody2D>();
    /// <summary>
    /// Splitting the screen text on the label's line gives one more piece than there are matches,
    /// so a single "label: X" line gives length 2 and a count of 1.
    /// </summary>
    static int Shown(string label) => World.screen.ToString().Split("label: " + label + "\n").Length - 1;

    [Fact]
    public void PlayerWalksJumpsPushesInTheAirTurnsMovesByArrowsAndPressesWithS()
    {
        World.Level();
        var p = World.Player.transform;
        float x = p.position.x;
        Host.Frames(20, KeyCode.D);
        Assert.True(p.position.x > x + 0.5f && Body.velocity.x > 2);
        Host.Frames(40, KeyCode.A);
        Assert.True(Body.velocity.x < -2);
        // After the walk to the left, the player is still on the ground at a height of about 1.
        Assert.InRange(p.position.y, 0.9f, 1.1f);
        // Sixty idle frames let the player settle before the W jump.
        Host.Frames(60);
        Host.Frames(10, KeyCode.W);
        Assert.True(p.position.y > 1.3f && Body.velocity.y > 3);

        float y = p.position.y;
        Host.Frames(8, KeyCode.UpArrow);
        // Eight frames of the up arrow lift the player by 6.4 units, 0.8 per frame, while vertical
        // velocity is held at zero.
        Assert.Equal(y + 6.4f, p.position.y, 1);
        Assert.Equal(0, Body.velocity.y);
        Host.Frames(5, KeyCode.D);
        // Pressing D in the air pushes the player to a horizontal speed of 0.48.
        Assert.Equal(0.48f, Body.velocity.x, 2);
        Host.Frames(5, KeyCode.Q);
        // Q turns the player to 15 degrees in five frames. Ten frames of E then turn it 30 degrees
        // back, and 15 - 30 = -15 reads as 345.
        Assert.Equal(15, Body.rotation, 1);
        Host.Frames(10, KeyCode.E);
        Assert.Equal(345, Body.rotation, 1);

        // The player turns and moves down, waits until vertical velocity is zero, then presses S
        // once; this shows the ceiling label exactly once.
        Host.Frames(5, KeyCode.E, KeyCode.DownArrow);
        World.Until(() => Body.velocity.y == 0, 100);
        Host.Frame(KeyCode.S);
        Assert.Equal(1, Shown("NICE CEILING ACTION!"));
    }

    [Fact]
    public void AClickFiresABeamThatKillsTheEnemyForItsPointsOncePerSecond()
    {
        World.Level();
        Host.Frames(50);
        // The mouse is placed at screen point (700, 300) to aim the beam.
        Host.mouse = new Vector3(700, 300, 0);
        Host.Frame(KeyCode.Mouse0);
        // The click sets the "Laser" trigger exactly once.
        Assert.Equal(new[] { "Laser" }, World.Player.GetComponent<Animator>().triggers.FindAll(t => t == "Laser"));
        Assert.NotNull(World.Find("laser"));
        // The enemy dies within four frames and gives 50 points. The score text shows them one
        // frame later.
        World.Until(() => World.Find("enemy") == null, 4);
        Assert.Equal(50, World.Player.GetComponent<PlayerScript>().points);
        Host.Frame();
        Assert.Equal("50", World.Find("score").GetComponent<Text>().text);
        Host.Frames(11);
        Assert.Null(World.Find("laser"));
        // A click just after the beam ends fires nothing, but after forty more frames a click
        // fires again.
        Host.Frame(KeyCode.Mouse0);
        Assert.Null(World.Find("laser"));
        Host.Frames(40);
        Host.Frame(KeyCode.Mouse0);
        Assert.NotNull(World.Find("laser"));
    }

    [Fact]
    public void KillCombosFlipsAndCeilingActionAreCongratulated()
    {
        World.Level(() =>
        {
            // Adds a copy of the level's enemy at (7, 1), named "second".
            var second = Object.Instantiate(World.Find("enemy"), new Vector3(7, 1, 0), Quaternion.identity);
            second.name = "second";
        });
        Host.Frames(50);
        Host.mouse = new Vector3(700, 300, 0);
        Host.Frame(KeyCode.Mouse0);
        World.Until(() => World.Find("second") == null, 5);
        Host.Frame();
        // The shot kills both enemies, and the "KILL x 2" label appears once.
        Assert.Equal(1, Shown("KILL x 2"));

        Host.Frames(200);
        // Spinning the body at 1500 shows "NICE FLIP!". Once the player is stopped and upright,
        // 200 more frames add no second label.
        Body.angularVelocity = 1500;
        World.Until(() => Shown("NICE FLIP!") == 1, 200);
        Body.angularVelocity = 0;
        Body.rotation = 0;
        Host.Frames(200);
        Assert.Equal(1, Shown("NICE FLIP!"));

        // Holding S for 60 frames shows the ceiling label once. After five frames with S released,
        // another 60 frames show it a second time.
        Host.Frames(60, KeyCode.S);
        Assert.Equal(1, Shown("NICE CEILING ACTION!"));
        Host.Frames(5);
        Host.Frames(60, KeyCode.S);
        Assert.Equal(2, Shown("NICE CEILING ACTION!"));
    }

    [Fact]
    public void TouchingADamageDealerHurtsAndPushesHealthRegeneratesAndDeathReloadsTheLevel()
    {
        World.Level();
        var health = World.Player.GetComponent<HealthScript>();
        var enemy = World.Find("enemy");
        // Walking right into the enemy lowers health below 100 within ten frames and sets the
        // "TakeDamage" trigger.
        Host.Frames(11, KeyCode.RightArrow);
        World.Until(() => health.health < 100, 10);
        Assert.Contains("TakeDamage", World.Player.GetComponent<Animator>().triggers);
        Host.Frames(10);
        // Ten frames later the two have been pushed apart, the player left of 8 and the enemy
        // right of 10.1. Health then grows back to 100 within 300 frames.
        Assert.True(World.Player.transform.position.x < 8 && enemy.transform.position.x > 10.1f);
        World.Until(() => health.health == 100, 300);

        enemy.GetComponent<DamageDealer>().damage = 1000;
        // With damage at 1000 the next touch kills. "scene: test" appearing twice in the screen
        // text (split length 3) shows the level loaded again, with the player back at x 0.
        World.Until(() => World.screen.ToString().Split("scene: test").Length == 3, 100, KeyCode.RightArrow);
        Assert.Equal(0, World.Player.transform.position.x, 1);
    }

    [Fact]
    public void HardHitsOnTheFirstLevelShedLegsThenTheBodyAndLaterLevelsStartSwapped()
    {
        World.Level();
        var face = World.Find("virus_ruumis").GetComponent<SpriteRenderer>();
        // Each round lifts the player for three frames, then throws it down at -30 or -9 on
        // alternate rounds for ten frames. This repeats until the face sprite becomes "roboface"
        // or 100 rounds have run.
        for (int i = 0; i < 100 && face.sprite.name != "roboface"; i++)
        {
            Host.Frames(3, KeyCode.UpArrow);
            Host.Frame();
            Body.velocity = new Vector2(0, i % 2 == 0 ? -30 : -9);
            Host.Frames(10);
        }
        Assert.Equal("roboface", face.sprite.name);
        // All four legs show their matching roboleg sprite, five shed parts named "New Game
        // Object" exist, and lappu is still present.
        for (int i = 1; i <= 4; i++)
            Assert.Equal("roboleg" + i, World.Find("virusjalka" + i).GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(5, World.All("New Game Object").Count);
        Assert.NotNull(World.Find("lappu"));

        // A fresh start with bear marked defeated loads the level already swapped: the face is
        // roboface, leg 3 is roboleg3, and there is no lappu.
        World.Start();
        Progress.MarkAsDefeated("bear", 1);
        Host.AddScene("test", Scenes.Level);
        Host.Load("test");
        Host.Frame();
        Assert.Equal("roboface", World.Find("virus_ruumis").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("roboleg3", World.Find("virusjalka3").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Null(World.Find("lappu"));
    }
}
