/*
 * Runs the game without the engine by building its scenes in code and replaying input from
 * standard input. Scenes.Register resets the host, makes the shared prefab assets, then adds the
 * scenes in build order, with Level reused as the builder for every creature's scene. Main loads
 * the intro and then reads one line per step: each line can set a mouse position, a frame count
 * and the keys held, and Host.Frames runs that many frames with them. Prefabs must run before any
 * scene builder, because the builders read the static prefab fields it fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part and no more. It makes the scenes (art is a blank placeholder),
/// runs the frames and feeds the input read from standard input, one line a step.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Host.Load("intro");
        string line;
        // Stops at the end of input, or once Application.Quit has set Host.quit, which also cuts
        // short the frames of the current line.
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            // Keys are held only for this line's frames, so a key that the next line leaves out
            // counts as released there.
            var held = new List<KeyCode>();
            int frames = 1;
            // For example "400,300 10 Space" puts the mouse at the screen centre and runs 10
            // frames with Space held; if several counts are given, the last one wins.
            foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                // Only a word with exactly one comma is a mouse position; a word with two commas
                // fails every test below and is reported as unknown.
                var xy = word.Split(',');
                if (xy.Length == 2) Host.mouse = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0);
                else if (int.TryParse(word, out int n)) frames = n;
                else if (Enum.TryParse(word, out KeyCode key)) held.Add(key);
                else Console.Error.WriteLine("Unknown input: " + word);
            }
            Host.Frames(frames, held.ToArray());
        }
    }
}

/// <summary>The scenes in build order: intro, overworld, one level per creature, end.</summary>
public static class Scenes
{
    /// <summary>
    /// Each name is used as a scene name, as a creature's object name in the overworld and as that
    /// creature's levelName, so the three must stay in step.
    /// </summary>
    public static readonly string[] Levels = { "bear", "lung" };

    /// <summary>
    /// Reset runs first, so calling Register again rebuilds the scenes and assets instead of adding
    /// duplicates. The build indices come out as intro 0, overworld 1, bear 2, lung 3 and end 4.
    /// </summary>
    public static void Register()
    {
        Host.Reset();
        Prefabs();
        Host.AddScene("intro", Intro);
        Host.AddScene("overworld", Overworld);
        foreach (var level in Levels) Host.AddScene(level, Level);
        Host.AddScene("end", () => Make("total").AddComponent<Text>().gameObject.AddComponent<ScoreShower>());
    }

    /// <summary>
    /// Filled by Prefabs and read by the scene builders when they run, after Prefabs.
    /// </summary>
    static GameObject laser, egg, explosion, pointText, questObjective;

    public static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>
    /// Goes straight from 0 at time 0 to 1 at time 1, so Evaluate(0.25) gives 0.25, and times
    /// outside that range clamp to 0 or 1.
    /// </summary>
    public static AnimationCurve Linear() => new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    /// <summary>
    /// Assets sit outside every scene: a scene load destroys only roots that are not assets, so
    /// these survive, and Resources.Load finds them by the names given here.
    /// </summary>
    static void Prefabs()
    {
        laser = Host.Asset("laser");
        laser.AddComponent<LineRenderer>();
        laser.AddComponent<LaserScript>();
        egg = Host.Asset("egg");
        egg.AddComponent<Rigidbody2D>();
        egg.AddComponent<CircleCollider2D>().radius = 0.2f;
        pointText = Host.Asset("pointText");
        pointText.AddComponent<FloatingPointDisplayer>().points = pointText.AddComponent<Text>();
        var boom = Host.Asset("boom");
        explosion = Host.Asset("explosion");
        explosion.AddComponent<AudioSource>();
        var destroyer = explosion.AddComponent<CreatureDestroyer>();
        destroyer.explosion = boom;
        destroyer.pointText = pointText;
        destroyer.explosionCount = 3;
        destroyer.explosionDelay = 0.3f;
        destroyer.explosionXDither = 1;
        destroyer.explosionYDither = 1;
        questObjective = Host.Asset("objective");
        var objective = questObjective.AddComponent<QuestObjective>();
        // The mark and objective UI objects are children of the prefab, so an Instantiate copy
        // remaps image and text to the copy's own children.
        objective.image = Host.UI("mark", questObjective.transform).AddComponent<Image>();
        objective.text = Host.UI("objective", questObjective.transform).AddComponent<Text>();
    }

    static void Intro()
    {
        var intro = Make("intro");
        intro.AddComponent<Animator>();
        var manager = intro.AddComponent<IntroManager>();
        manager.logo = Make("logo");
        manager.forth = Make("forth");
    }

    static void Overworld()
    {
        var cam = Make("world camera");
        // The MainCamera tag lets Camera.main find this camera. With orthographicSize 10 on a 600
        // pixel high screen, one pixel is 10/300 of a unit, so a mouse x of 550 maps to world x
        // (550-400)*10/300 = 5, where the lung creature stands.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        var camera = cam.AddComponent<Camera>();
        camera.orthographicSize = 10;

        var reticle = Make("reticle").AddComponent<Reticle>();
        reticle.curve = Linear();
        reticle.travelTime = 0.5f;

        var controller = Make("camera controller").AddComponent<CameraController>();
        controller.worldCamera = camera;
        controller.reticle = reticle;
        controller.zoomCurve = Linear();
        controller.explosionPrefab = explosion;

        var ui = Make("ui").AddComponent<UIController>();
        ui.fadeAnimator = Make("fade").AddComponent<Animator>();
        ui.leapPanel = Make("leap");
        ui.leapPanel.AddComponent<Animator>();
        Make("sky", 0, 0, ui.leapPanel);
        Make("germ", 0, 0, ui.leapPanel).AddComponent<Image>();
        // Deactivated only after its children have been made under it.
        ui.leapPanel.SetActive(false);

        for (int i = 0; i < Levels.Length; i++)
        {
            // Creature i is placed at x = -5 + 10*i, so bear stands at -5 and lung at 5.
            var creature = Make(Levels[i], -5 + 10 * i, 0);
            creature.tag = "Targetable";
            var targetable = creature.AddComponent<Targetable>();
            targetable.levelName = Levels[i];
            targetable.targetTransform = creature.transform;
            // Setting the sneeze trigger schedules SneezeCompleted to be sent to the creature 1
            // second later.
            creature.AddComponent<Animator>().clips["sneeze"] = (1f, "SneezeCompleted");
        }
        Make("score").AddComponent<Text>().gameObject.AddComponent<ScoreShower>();
    }

    /// <summary>A creature's level: the player on the ground, an enemy on the way, the quest and End.</summary>
    public static void Level()
    {
        // The ground is 80 by 2 around (20, -1), which spans x from -20 to 60 with its top at y 0,
        // under the player at x 0 and the End at x 25.
        var ground = Make("ground", 20, -1);
        ground.AddComponent<Rigidbody2D>().isKinematic = true;
        ground.AddComponent<BoxCollider2D>().size = new Vector2(80, 2);

        var player = Make("player", 0, 1);
        player.layer = LayerMask.NameToLayer("player");
        foreach (var part in new[] { "virusjalka1", "virusjalka2", "virusjalka3", "virusjalka4", "virus_ruumis", "lappu" })
            Make(part, 0, 1, player).AddComponent<SpriteRenderer>().sprite = new Sprite { name = part };
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<CircleCollider2D>().radius = 1;
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        var health = player.AddComponent<HealthScript>();
        health.health = 100;
        health.regen = 5;
        var script = player.AddComponent<PlayerScript>();
        script.robolegs = Enumerable.Range(1, 4).Select(i => new Sprite { name = "roboleg" + i }).ToArray();
        script.roboface = new Sprite { name = "roboface" };
        script.egg = egg;
        script.lasersprite = laser;
        player.AddComponent<CoolTracker>();

        // Placed at x 10, between the player's start at 0 and the End trigger at 25.
        var enemy = Make("enemy", 10, 1);
        enemy.layer = LayerMask.NameToLayer("enemy");
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<CircleCollider2D>().radius = 1;
        enemy.AddComponent<HealthScript>().health = 60;
        enemy.AddComponent<PointsGive>().points = 50;
        enemy.AddComponent<DamageDealer>().damage = 5;

        var tracker = Make("QuestTracker").AddComponent<QuestTrackerScript>();
        tracker.TODO = new[] { "Get down", "Reach the end" };
        tracker.special = Make("special").AddComponent<Text>();
        var list = Host.UI("quests");
        var quests = list.AddComponent<QuestListManager>();
        quests.questPrefab = questObjective;
        quests.list = (RectTransform)list.transform;

        // The trigger zone at x 5 and End at x 25 are crossed in the same order as the quest list
        // above.
        var down = Make("down zone", 5, 1);
        down.AddComponent<BoxCollider2D>().isTrigger = true;
        down.AddComponent<GotDownScript>();
        var end = Make("End", 25, 1);
        var endCollider = end.AddComponent<CircleCollider2D>();
        endCollider.isTrigger = true;
        endCollider.radius = 1;
        end.AddComponent<EnderTrigger>();
        end.AddComponent<SpriteRenderer>();

        // This level camera is tagged MainCamera too; the overworld camera is destroyed on scene
        // load, so this is the one Camera.main returns here.
        var cam = Make("Main Camera", 0, 1);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographicSize = 10;
        cam.AddComponent<CamFollow>().followed = player;
        cam.AddComponent<CameraGravity>();

        // The Text object is named "score", so each change of its text prints as "score: "
        // followed by the value.
        Make("points").AddComponent<RealTimeScoreDisplayer>().text = Make("score").AddComponent<Text>();
        Make("escape").AddComponent<Escaping>();
    }
}
