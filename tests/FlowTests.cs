/*
 * Drives the game headless through the Host and World test helpers: each test sets up a scene or a
 * level, advances frames with chosen keys or a mouse position, then checks the active scene, named
 * objects, animator triggers and logged or displayed text. Progress carries wins between scenes,
 * so one test marks a level defeated before loading the overworld to play its after-win sequence.
 * The last test runs Program.Main on a recorded input file and checks that the screen output holds
 * the expected lines in order.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 1 to 7: intro, overworld, entering and winning levels, cheats, quitting.</summary>
public class FlowTests
{
    static string Active => SceneManager.GetActiveScene().name;
    /// <summary>
    /// The animator on the object named fade; its recorded triggers show whether the screen faded
    /// in or out.
    /// </summary>
    static Animator Fade => World.Find("fade").GetComponent<Animator>();

    [Fact]
    public void IntroHidesTheLogoOnTheFirstSpaceAndLoadsTheNextSceneOnTheSecond()
    {
        World.Start();
        Host.Load("intro");
        // The first Space only hides the logo and starts the scroll, so the scene must still be
        // intro until the second Space.
        Host.Frame(KeyCode.Space);
        Host.Frame();
        Assert.Null(World.Find("logo"));
        Assert.Equal(new[] { "scroll" }, World.Find("intro").GetComponent<Animator>().triggers);
        Assert.Equal("intro", Active);
        Host.Frame(KeyCode.Space);
        Host.Frame();
        Assert.Equal("overworld", Active);
    }

    [Fact]
    public void ArrowsStepThroughTheCreaturesWrappingRoundAndTheReticleGlides()
    {
        World.Start();
        Host.Load("overworld");
        Host.Frames(40);
        var reticle = World.Find("reticle").transform;
        Assert.Equal(-5, reticle.position.x, 1);
        // Each pair is a key and the x the reticle must settle at: right from -5 reaches 5, right
        // again wraps back to -5, and left from there wraps to 5.
        foreach (var (key, x) in new[] { (KeyCode.RightArrow, 5f), (KeyCode.RightArrow, -5f), (KeyCode.LeftArrow, 5f) })
        {
            Host.Frame(key);
            Host.Frames(5);
            // Five frames after the key the reticle lies between the two ends, so it glides rather
            // than jumps.
            Assert.InRange(reticle.position.x, -4.9f, 4.9f);
            Host.Frames(30);
            Assert.Equal(x, reticle.position.x, 1);
        }
    }

    [Fact]
    public void SpaceOrAClickLeapsThenFadesAndZoomsIntoTheLevel()
    {
        World.Start();
        Host.Load("overworld");
        Host.Frame(KeyCode.Space);
        Host.Frame();
        Assert.True(World.Find("leap").activeSelf);
        Assert.Equal("germ", World.Find("leap").transform.GetChild(1).name);
        Host.Frames(76);
        Assert.Null(World.Find("leap"));
        Assert.Contains("out", Fade.triggers);
        var camera = World.Find("world camera").GetComponent<Camera>();
        Host.Frames(20);
        Assert.InRange(camera.orthographicSize, 0.3f, 9.7f);
        Assert.Equal("overworld", Active);
        World.Until(() => Active == "bear", 25);

        World.Start();
        Host.Load("overworld");
        // Second case: a clickable target for the lung level stands in place of Space.
        var thing = World.Body("thing", 0, 5, radius: 1, kinematic: null);
        var targetable = thing.AddComponent<Targetable>();
        targetable.levelName = "lung";
        targetable.targetTransform = thing.transform;
        thing.AddComponent<DummyOnClickThing>();
        Host.mouse = new Vector3(400, 450, 0);
        Host.Frame(KeyCode.Mouse0);
        Host.Frame();
        Assert.Contains("Selected target lung", World.log.ToString());
        World.Until(() => Active == "lung", 45);
    }

    [Fact]
    public void AfterAWinTheCreatureSneezesLeapsExplodesWithItsPointsAndIsRemoved()
    {
        World.Start();
        // Recording a win over bear for 70 before the overworld loads makes it play the sneeze,
        // leap and points sequence.
        Progress.MarkAsDefeated("bear", 70);
        Host.Load("overworld");
        Host.Frame();
        Assert.Contains("in", Fade.triggers);
        Host.Frame(KeyCode.Space);
        Host.Frame();
        Assert.Equal(new[] { "sneeze" }, World.Find("bear").GetComponent<Animator>().triggers);
        Assert.Null(World.Find("leap"));
        Host.Frames(50);
        Assert.NotNull(World.Find("leap"));
        World.Until(() => World.screen.ToString().Contains("pointText: 70"), 100);
        Assert.NotNull(World.Find("bear"));
        World.Until(() => World.Find("bear") == null, 150);
        World.Until(() => Active == "lung", 60);

        // With lung also won for 30, the end scene's total is 70 plus 30, which is 100.
        Progress.MarkAsDefeated("lung", 30);
        SceneManager.LoadScene("overworld");
        Host.Frames(2);
        Assert.Null(World.Find("reticle"));
        World.Until(() => Active == "end", 150);
        Host.Frames(2);
        Assert.Equal("100", World.Find("total").GetComponent<Text>().text);
    }

    [Fact]
    public void ReachingEndRecordsTheLevelWithThePlayersPointsAndReturnsToTheOverworld()
    {
        World.Level();
        World.Player.GetComponent<PlayerScript>().points = 40;
        World.Player.transform.position = new Vector3(23.5f, 1, 0);
        Host.Frame();
        Assert.Contains("checked Reach the end", World.log.ToString());
        Assert.Equal("overworld", Active);
        Assert.Equal("test", Progress.LatestDefeat().Name);
        Assert.Equal(40, Progress.LatestDefeat().Points);
    }

    [Fact]
    public void CheatsGiveHealthOrWinTheLevel()
    {
        World.Level();
        Host.Frame(KeyCode.H, KeyCode.L);
        Assert.Equal(100, World.Player.GetComponent<HealthScript>().health);
        Host.Frame(KeyCode.H, KeyCode.L, KeyCode.T);
        Assert.Equal(1000000, World.Player.GetComponent<HealthScript>().health);
        Host.Frame(KeyCode.H, KeyCode.O, KeyCode.P);
        Assert.Equal("overworld", Active);
        Assert.True(Progress.IsDefeated("test"));
        // Splitting on the text gives one more piece than there are matches, so this checks that
        // scene: test was shown exactly once.
        Assert.Equal(1, World.screen.ToString().Split("scene: test").Length - 1);
    }

    [Fact]
    public void CtrlAndEscapeTogetherQuit()
    {
        World.Level();
        Host.Frame(KeyCode.Escape);
        // Escape alone must not quit; only Escape held together with LeftControl does.
        Assert.False(Host.quit);
        Host.Frame(KeyCode.LeftControl, KeyCode.Escape);
        Assert.True(Host.quit);
    }

    [Fact]
    public void TheExampleInputPlaysBothLevelsToTheEndWithTheTotal()
    {
        World.Start();
        System.Console.SetIn(new System.IO.StringReader(System.IO.File.ReadAllText("play.txt")));
        Program.Main();
        var shown = World.screen.ToString().Split('\n').Select(l => l.Trim()).ToList();
        var expected = new[] { "scene: intro", "scene: overworld", "scene: bear", "label: KILL x 1", "score: 50",
            "scene: overworld", "pointText: 50", "scene: lung", "scene: overworld", "pointText: 50", "scene: end", "total: 100" };
        int at = 0;
        foreach (var line in expected)
        {
            // Each search starts at the previous match, so the lines must appear in this order and
            // each repeated overworld line must come after the line before it.
            at = shown.IndexOf(line, at);
            Assert.True(at >= 0, line);
        }
    }
}
