/*
 * Exercises shared parts one at a time: the static Progress record, the Singleton lookup, the
 * creature map controller, the post-processing material factory, the bloom pulse and the example
 * wheel. Each test starts from World.Start, or from a World.Scene holding only the objects it
 * makes, so no level code runs. Results are read straight from the components, the materials or
 * the captured log.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using Utils;
using Xunit;

/// <summary>Jobs 26 to 31: the parts that other code uses.</summary>
public class PartsTests
{
    [Fact]
    public void ProgressKeepsDefeatsInOrderTheLatestWithItsPointsAndTheTotal()
    {
        // World.Start clears Progress's private lists, so the record starts empty, with no latest
        // defeat and zero points.
        World.Start();
        Assert.Null(Progress.LatestDefeat());
        Assert.Equal(0, Progress.TotalPoints());
        Progress.MarkAsDefeated("bear", 10);
        Progress.MarkAsDefeated("lung", 5);
        Assert.True(Progress.IsDefeated("bear") && Progress.IsDefeated("lung") && !Progress.IsDefeated("brain"));
        // The latest defeat is the last one marked, lung with 5 points, and the total adds up
        // every mark: 10 + 5 = 15.
        Assert.Equal("lung", Progress.LatestDefeat().Name);
        Assert.Equal(5, Progress.LatestDefeat().Points);
        Assert.Equal(15, Progress.TotalPoints());
    }

    [Fact]
    public void SingletonFindsTheOneObjectKeepsItUntilDestroyedAndLogsAnErrorForNone()
    {
        World.Scene(() => Scenes.Make("first").AddComponent<Dummy>());
        // Instance finds the only Dummy, and a second Dummy added later does not replace it while
        // the first still exists.
        var first = Singleton<Dummy>.Instance;
        Assert.Equal("first", first.name);
        Scenes.Make("second").AddComponent<Dummy>();
        Assert.Same(first, Singleton<Dummy>.Instance);
        UnityEngine.Object.Destroy(first.gameObject);
        Host.Frame();
        // Once the first is destroyed and a frame has passed, Instance finds the remaining one.
        Assert.Equal("second", Singleton<Dummy>.Instance.name);
        UnityEngine.Object.Destroy(GameObject.Find("second"));
        Host.Frame();
        // Uses == rather than Assert.Null, because Unity's overloaded equality reports a destroyed
        // object as null. With none left, an error naming Dummy is logged.
        Assert.True(Singleton<Dummy>.Instance == null);
        Assert.Contains("Error: An instance of Dummy is needed in the scene, but there is none.", World.log.ToString());
    }

    [Fact]
    public void CreatureControllerTurnsItsCameraOnAndOffAndGivesThePlayersOffset()
    {
        World.Scene(() =>
        {
            // The creature is at (2, 3) and the player at (5, 7), so the expected offset is (5 -
            // 2, 7 - 3) = (3, 4).
            var creature = Scenes.Make("creature", 2, 3).AddComponent<CreatureController>();
            creature.natureCam = Scenes.Make("nature").AddComponent<Camera>();
            creature.player = Scenes.Make("players", 5, 7).transform;
        });
        IMapController map = GameObject.Find("creature").GetComponent<CreatureController>();
        var cam = GameObject.Find("nature").GetComponent<Camera>();
        // Called through the IMapController interface, CloseLevel disables the nature camera and
        // StartLevel enables it again.
        map.CloseLevel();
        Assert.False(cam.enabled);
        map.StartLevel();
        Assert.True(cam.enabled);
        Assert.Equal(new Vector2(3, 4), map.GetPlayersCenterRelativePosition());
    }

    [Fact]
    public void MaterialFactoryMakesOneNamedMaterialPerShaderThrowsForAMissingOneAndDisposesThemAll()
    {
        World.Start();
        var shader = Host.MakeShader("Hidden/Post FX/Bloom");
        var factory = new MaterialFactory();
        // A second Get for the same shader returns the cached material. It is built on the shader
        // from Host.MakeShader, named "PostFX - Bloom" and marked DontSave.
        var bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Same(shader, bloom.shader);
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
        // A shader name with no shader made for it throws ArgumentException, with the name in
        // brackets.
        var e = Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Fog"));
        Assert.Equal("Shader not found (Hidden/Post FX/Fog)", e.Message);
        // Dispose destroys the cached materials, so the old reference compares equal to null and
        // the next Get builds a new one.
        factory.Dispose();
        Assert.True(bloom == null);
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }

    [Fact]
    public void BloomIntensitySwingsBetweenZeroAndFourWithTime()
    {
        World.Scene(() =>
        {
            var post = Scenes.Make("post");
            post.AddComponent<PostProcessingBehaviour>();
            post.AddComponent<BloomController>();
        });
        var settings = GameObject.Find("post").GetComponent<PostProcessingBehaviour>().profile.bloom;
        // min starts above and max below any intensity, and both are tracked over 160 frames, so
        // the intensity must reach nearly 0 and nearly 4.
        float min = 9, max = -9;
        for (int i = 0; i < 160; i++)
        {
            Host.Frame();
            min = Math.Min(min, settings.settings.bloom.intensity);
            max = Math.Max(max, settings.settings.bloom.intensity);
        }
        Assert.InRange(min, 0, 0.01f);
        Assert.InRange(max, 3.99f, 4);
    }

    [Fact]
    public void ArrowsSpinTheWheelAndTheClampedSpinGoesToTheMaterial()
    {
        World.Scene(() =>
        {
            var wheel = Scenes.Make("wheel");
            wheel.AddComponent<Rigidbody>();
            var controller = wheel.AddComponent<ExampleWheelController>();
            controller.acceleration = 100;
            controller.motionVectorRenderer = wheel.AddComponent<Renderer>();
        });
        var body = GameObject.Find("wheel").GetComponent<Rigidbody>();
        var floats = GameObject.Find("wheel").GetComponent<Renderer>().material.floats;
        int motion = Shader.PropertyToID("_MotionAmount");
        Host.Frames(5, KeyCode.UpArrow);
        // With acceleration 100, five frames of the up arrow leave the angular velocity at -10 and
        // the material value at 0.1, which is -0.01 times the spin.
        Assert.Equal(-10, body.angularVelocity.x, 3);
        Assert.Equal(0.1f, floats[motion], 3);
        Host.Frames(100, KeyCode.UpArrow);
        Assert.Equal(-100, body.angularVelocity.x, 3);
        // At -100 that ratio would give 1, but the value stops at 0.25. Holding down for 150
        // frames reverses the spin to 100, and the value to -0.25.
        Assert.Equal(0.25f, floats[motion]);
        Host.Frames(150, KeyCode.DownArrow);
        Assert.Equal(100, body.angularVelocity.x, 3);
        Assert.Equal(-0.25f, floats[motion]);
    }
}
