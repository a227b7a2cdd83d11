/*
 * Checks the quest tracker and the level's scripted events. Each test builds the example level
 * through World.Level, adding its own zones, prefabs and scene objects in the builder. It then
 * drives frames with held keys and reads objects back by name. The helpers at the top set up
 * shared state that the events act on: a placeholder objective list, an End object whose collider
 * and renderer start switched off, and trigger circles with a script added by type. Completed
 * steps are read from World.Done and spawned counts from World.All, so the names asserted here
 * must match the names the spawned objects carry.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 13 to 19: the quest list and the levels' events.</summary>
public class LevelTests
{
    /// <summary>
    /// Replaces the tracker's objective list with count placeholder lines, so Objectives(3) yields
    /// "step 0", "step 1" and "step 2". The tests call it inside the level builder, so the list is
    /// in place before the three start frames run.
    /// </summary>
    static void Objectives(int count) =>
        World.Find("QuestTracker").GetComponent<QuestTrackerScript>().TODO = Enumerable.Range(0, count).Select(i => "step " + i).ToArray();

    /// <summary>
    /// Switches off both parts of End, so that EndShown only turns true once an event enables both
    /// again.
    /// </summary>
    static void HiddenEnd()
    {
        World.Find("End").GetComponent<CircleCollider2D>().enabled = false;
        World.Find("End").GetComponent<SpriteRenderer>().enabled = false;
    }

    /// <summary>
    /// True only when the collider and the renderer are both enabled; one of them alone does not
    /// count as shown.
    /// </summary>
    static bool EndShown => World.Find("End").GetComponent<CircleCollider2D>().enabled && World.Find("End").GetComponent<SpriteRenderer>().enabled;

    /// <summary>
    /// Makes a trigger circle of radius 1 at height 1 with no Rigidbody2D (kinematic is null), so
    /// the script added by type reacts when the player walks in.
    /// </summary>
    static GameObject Zone(string name, float x, Type script)
    {
        var zone = World.Body(name, x, 1, radius: 1, kinematic: null, trigger: true);
        World.Add(zone, script);
        return zone;
    }

    [Fact]
    public void QuestListShowsOneObjectivePerLineAndTurnsItGreenOnceDone()
    {
        // The default level lists two objectives, each on its own "objective:" line of the screen
        // text, in order.
        World.Level();
        Assert.Contains("objective: Get down\nobjective: Reach the end\n", World.screen.ToString());
        var marks = World.All("mark").Select(m => m.GetComponent<Image>()).ToList();
        // Every mark starts with a green component of zero, before any step is done.
        Assert.All(marks, m => Assert.Equal(0, m.color.g));
        // Did(1) marks the second objective, and a frame runs before the colours are read, so the
        // change is expected on the next update rather than at the call.
        World.Find("QuestTracker").GetComponent<QuestTrackerScript>().Did(1);
        Host.Frame();
        // Only the mark at index 1 has turned green.
        Assert.Equal(new[] { 0f, 1f }, marks.Select(m => m.color.g));
    }

    [Fact]
    public void ThePlayerEnteringTheTreeBottomOrTheDownZoneCompletesObjectiveZero()
    {
        // The zone sits at x -5, left of the player's start, so five frames of the left arrow
        // carry the player into it.
        World.Level(() => Zone("tree bottom", -5, typeof(ReactTreeBottom)));
        Host.Frames(5, KeyCode.LeftArrow);
        Assert.True(World.Done[0]);

        // The rock is an enemy-layer body dropped from height 3 with only a Dummy on it, and ten
        // idle frames must leave step 0 open.
        World.Level(() => World.Body("rock", 5, 3, "enemy", 0.3f).AddComponent<Dummy>());
        Host.Frames(10);
        Assert.False(World.Done[0]);
        // Six frames to the right then complete step 0. The builder adds nothing there, so the
        // down zone in the test's name comes with the level itself.
        Host.Frames(6, KeyCode.RightArrow);
        Assert.True(World.Done[0]);
    }

    [Fact]
    public void EggLayingPlacesCompleteTheirObjectiveLayThirtyEggsShowEndAndGo()
    {
        // Runs the same checks for both egg-laying scripts, pairing the tree root with step 1 and
        // the brain place with step 2.
        foreach (var (script, step) in new[] { (typeof(TreeRootEggLaying), 1), (typeof(BrainPlaceEggLaying), 2) })
        {
            World.Level(() =>
            {
                // Three placeholder objectives give indexes 0 to 2, so both paired steps exist in
                // Done.
                Objectives(3);
                HiddenEnd();
                Zone("egg place", -5, script);
            });
            Host.Frames(5, KeyCode.LeftArrow);
            Assert.True(World.Done[step]);
            // One touch lays exactly thirty eggs and switches the hidden End back on within the
            // same five frames.
            Assert.Equal(30, World.All("egg").Count);
            Assert.True(EndShown);
            // The egg place removes itself one frame later, not in the frame it fires.
            Host.Frame();
            Assert.Null(World.Find("egg place"));
        }
    }

    [Fact]
    public void BearMidEventSpawnsTiltsGravityShowsTheWayUpAndCompletesObjectiveOnce()
    {
        World.Level(() =>
        {
            Objectives(3);
            var mid = Scenes.Make("bear mid");
            var trigger = Zone("mid trigger", -5, typeof(BearMidEvent));
            // The trigger is parented to the bear mid object and given a SpriteRenderer, so the
            // test can check that the event hides it. The put position at (-5, 30) is also a child
            // of that object.
            trigger.transform.parent = mid.transform;
            trigger.AddComponent<SpriteRenderer>();
            trigger.GetComponent<BearMidEvent>().kive = World.Prefab("kive");
            trigger.GetComponent<BearMidEvent>().viru = World.Prefab("viru");
            Scenes.Make("BearTriggerPutPos", -5, 30, mid);
            var up = Scenes.Make("BearUpTrigger", 0, 40);
            // BearUpTrigger starts with its collider and renderer off; the event must turn both on
            // to show the way up.
            up.AddComponent<BoxCollider2D>().enabled = false;
            up.AddComponent<SpriteRenderer>().enabled = false;
            Scenes.Make("bear").AddComponent<BearScript>();
        });
        Host.Frames(5, KeyCode.LeftArrow);
        Assert.True(World.Done[1]);
        // The single touch spawns one kive, ten viru and thirty eggs.
        Assert.Single(World.All("kive"));
        Assert.Equal(10, World.All("viru").Count);
        Assert.Equal(30, World.All("egg").Count);
        Assert.True(World.Find("BearUpTrigger").GetComponent<BoxCollider2D>().enabled && World.Find("BearUpTrigger").GetComponent<SpriteRenderer>().enabled);
        Assert.False(World.Find("mid trigger").GetComponent<SpriteRenderer>().enabled);
        // Walking right and back left crosses the trigger again, and the kive count must stay at
        // one.
        Host.Frames(6, KeyCode.RightArrow);
        Host.Frames(6, KeyCode.LeftArrow);
        Assert.Single(World.All("kive"));
        Host.Frames(100);
        // After 100 frames gravity has an x component above 1. Its direction and the camera's up
        // vector are kept for comparison after the reload.
        Assert.True(Physics2D.gravity.x > 1);
        Vector2 tilt = Physics2D.gravity.normalized, turn = Camera.main.transform.up;

        // The player's death reloads the level, still tilted; the second touch tilts the same way.
        World.Player.GetComponent<HealthScript>().TakeDamage(1000);
        Host.Frames(4);
        // The dot product with the x axis, compared to two decimals, is zero only when gravity
        // points purely along y.
        Assert.Equal(0, Vector2.Dot(Physics2D.gravity.normalized, new Vector2(1, 0)), 2);
        Host.Frames(5, KeyCode.LeftArrow);
        // Five frames to the left reach the trigger again, and 112 more give the tilt time to
        // settle before it is compared.
        Host.Frames(112);
        Assert.True(World.Done[1]);
        // A dot product above 0.999 between unit vectors means they differ by less than about 2.6
        // degrees, since the arccosine of 0.999 is about 2.56 degrees.
        Assert.True(Vector2.Dot(tilt, Physics2D.gravity.normalized) > 0.999f);
        Assert.True(Vector2.Dot(turn, Camera.main.transform.up) > 0.999f);
    }

    [Fact]
    public void CuttingTheWireFreesTheEyeAndStartsAivoWhoseBulletsComeInWindowsAndTheEyeEndsObjectiveOne()
    {
        // Builds the pelican scene, and is used twice. It holds an eye at (-8, 20) that is
        // kinematic with 10 health, aivo at (20, 20) with a bullet prefab, the wire at (0, 30) and
        // the eggplace far below at (0, -50).
        Action pelican = () =>
        {
            Objectives(3);
            var eye = World.Body("eye", -8, 20, radius: 1, kinematic: true);
            eye.AddComponent<HealthScript>().health = 10;
            eye.AddComponent<EyeScript>().brokeneye = World.Prefab("broken eye");
            var aivo = Scenes.Make("aivo", 20, 20);
            aivo.AddComponent<Animator>();
            aivo.AddComponent<AivoScript>().bullet = World.Prefab("bullet", typeof(Rigidbody2D));
            Scenes.Make("wire", 0, 30).AddComponent<PelicanWireCut>();
            Scenes.Make("eggplace", 0, -50);
        };
        // The level ending with the wire and the eye left neither cuts the wire nor leaves a broken eye.
        World.Level(pelican);
        // Leaving with the wire still in place must not create the broken eye while the scene
        // unloads.
        World.Leave();
        Assert.Null(World.Find("broken eye"));

        World.Level(pelican);
        var eye = World.Find("eye");
        var toPlayer = World.Player.transform.position - eye.transform.position;
        // The expected z rotation is the eye-to-player angle in degrees minus 185, wrapped into 0
        // to 360. For a player straight to the right the angle is 0, so the expected rotation is
        // Repeat(-185, 360) = 175, compared to one decimal.
        Assert.Equal(Mathf.Repeat(Mathf.Atan2(toPlayer.y, toPlayer.x) * 180 / Mathf.PI - 185, 360), eye.transform.rotation.eulerAngles.z, 1);

        // Destroying the wire counts as cutting it. One frame later the eye is no longer
        // kinematic, its health has gone from 10 to 3000, step 0 is done and aivo's "move" bool is
        // set.
        UnityEngine.Object.Destroy(World.Find("wire"));
        Host.Frame();
        Assert.False(eye.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal(3000, eye.GetComponent<HealthScript>().health);
        Assert.True(World.Done[0]);
        Assert.True(World.Find("aivo").GetComponent<Animator>().bools["move"]);
        // Bullets come in windows: none in the first 245 frames, some within the next 55, none
        // after 140 more, then some again within 110.
        Host.Frames(245);
        Assert.Empty(World.All("bullet"));
        World.Until(() => World.All("bullet").Count > 0, 55);
        Host.Frames(140);
        Assert.Empty(World.All("bullet"));
        World.Until(() => World.All("bullet").Count > 0, 110);

        // Destroying the eye completes step 1. The broken eye appears four units below the eye's
        // last position, and the eggplace is moved onto that position.
        UnityEngine.Object.Destroy(eye);
        Host.Frame();
        Assert.True(World.Done[1]);
        Assert.Equal(eye.transform.position - Vector3.up * 4, World.Find("broken eye").transform.position);
        Assert.Equal(eye.transform.position, World.Find("eggplace").transform.position);
    }

    [Fact]
    public void LungMakesColoniesInZeroGravityThenASwarmWithItsMessageAndTheSpecialBubbleOpensEnd()
    {
        // The level ending with the special bubble left neither completes step 2 nor leaves a hole.
        World.Level(() =>
        {
            Scenes.Make("left bubble").AddComponent<SpecialBubble>();
            Host.Asset("hole");
        });
        World.Leave();
        Assert.Null(World.Find("hole"));

        World.Level(() =>
        {
            // Four placeholder objectives are set and End starts hidden, so EndShown at the end
            // can only come from the special bubble.
            Objectives(4);
            HiddenEnd();
            var bubble = World.Prefab("bubble", typeof(Rigidbody2D), typeof(BubbleScript));
            // The bubble prefab is put on the enemy layer. The monster prefab carries its own
            // Rigidbody2D, Animator and KeuhkMonsterScript.
            bubble.layer = LayerMask.NameToLayer("enemy");
            var lung = Scenes.Make("Keuhkoback").AddComponent<KeuhkoScript>();
            lung.bubbles = new[] { bubble };
            lung.keuhk = World.Prefab("monster", typeof(Rigidbody2D), typeof(Animator), typeof(KeuhkMonsterScript));
            Host.Asset("hole");
        });
        // Gravity is zero from the lung level's first frames.
        Assert.Equal(Vector2.zero, Physics2D.gravity);
        var lung = World.Find("Keuhkoback").GetComponent<KeuhkoScript>();
        // Five colonies are left of the 400 spawns, so that the test need not wait for all sixteen.
        typeof(KeuhkoScript).GetField("num", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(lung, 125);
        // With num set, the bubble count is checked at three points, each allowed up to 3000
        // frames. At 75 there are no monsters yet. At 100 there are fifteen monsters and the
        // "special" text shows the message. At 125 exactly one SpecialBubble exists.
        World.Until(() => World.All("bubble").Count == 75, 3000);
        Assert.Empty(World.All("monster"));
        World.Until(() => World.All("bubble").Count == 100, 3000);
        Assert.Equal(15, World.All("monster").Count);
        Assert.Equal("YOU'VE GOT COMPANY!", World.Find("special").GetComponent<Text>().text);
        World.Until(() => World.All("bubble").Count == 125, 3000);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<SpecialBubble>());

        // Removing every ordinary bubble leaves only the special one. Two frames later steps 0 and
        // 1 are done, but steps 2 and 3 are still open.
        foreach (var b in World.All("bubble").Where(b => !b.GetComponent<SpecialBubble>())) UnityEngine.Object.Destroy(b);
        Host.Frames(2);
        Assert.Equal(new[] { true, true, false, false }, World.Done);
        // Destroying the special bubble completes step 2, shows End and leaves a hole in the
        // scene.
        UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectsOfType<SpecialBubble>()[0].gameObject);
        Host.Frame();
        Assert.True(World.Done[2] && EndShown);
        Assert.NotNull(World.Find("hole"));
    }

    [Fact]
    public void LungMonstersChaseUnlessFacedWhenTheyCowerAndFlee()
    {
        World.Level(() =>
        {
            // Places one monster 12 units above the origin and one 15 units to the left at height
            // 1, both weightless with speed 10.
            foreach (var (name, x, y) in new[] { ("above", 0f, 12f), ("beside", -15f, 1f) })
            {
                var monster = World.Body(name, x, y, "enemy");
                monster.GetComponent<Rigidbody2D>().gravityScale = 0;
                monster.AddComponent<Animator>();
                monster.AddComponent<KeuhkMonsterScript>().speed = 10;
            }
        });
        var above = World.Find("above");
        var beside = World.Find("beside");
        // Right after loading, the monster above is cowering and not attacking, while the one
        // beside is attacking and not cowering.
        Assert.True(above.GetComponent<Animator>().bools["Cowering"] && !above.GetComponent<Animator>().bools["Attacking"]);
        Assert.True(beside.GetComponent<Animator>().bools["Attacking"] && !beside.GetComponent<Animator>().bools["Cowering"]);
        Host.Frames(10);
        // Ten frames later the cowering monster moves upward and the attacking one moves right.
        Assert.True(above.GetComponent<Rigidbody2D>().velocity.y > 0.5f);
        Assert.True(beside.GetComponent<Rigidbody2D>().velocity.x > 0.5f);
    }

    [Fact]
    public void HolesMakePoposUpToACapPoposDestroyEnemiesAndPopofyPlacesTen()
    {
        World.Level(() =>
        {
            var popo = World.Prefab("popo", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(PopoScript));
            popo.GetComponent<Rigidbody2D>().gravityScale = 0;
            Scenes.Make("hole", -10, 30).AddComponent<HoleScript>().popo = popo;
            Scenes.Make("popofy").AddComponent<PopofyScript>().popo = popo;
        });
        // By the time the level has loaded, popofy has placed ten popos below y -20, apart from
        // any the hole at (-10, 30) makes higher up.
        Assert.Equal(10, World.All("popo").Count(p => p.transform.position.y < -20));
        // The hole keeps adding popos until there are more than 14, within 200 frames.
        World.Until(() => World.All("popo").Count > 14, 200);
        var hole = World.Find("hole").GetComponent<HoleScript>();
        // Setting the hole's private count to 301 must stop it making more, so the total must not
        // change over the next 100 frames.
        typeof(HoleScript).GetField("count", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hole, 301);
        int made = World.All("popo").Count;
        Host.Frames(100);
        Assert.Equal(made, World.All("popo").Count);

        // Drops two popo copies at height 1, at x 10 and x -0.5. Within two frames no object named
        // "enemy" is left, yet the player still exists.
        UnityEngine.Object.Instantiate(World.Find("popo"), new Vector3(10, 1, 0), Quaternion.identity);
        UnityEngine.Object.Instantiate(World.Find("popo"), new Vector3(-0.5f, 1, 0), Quaternion.identity);
        Host.Frames(2);
        Assert.Null(World.Find("enemy"));
        Assert.NotNull(World.Player);
    }
}
