/*
 * Checks enemy behaviours, physics helpers, the camera and the nut spawner by adding objects to
 * the example level and running frames. Floating makes a weightless body, on the enemy layer by
 * default, for scripts that steer by themselves. Positions are set relative to the player's start
 * near x 0, so distance from the player decides which objects react and which stay put.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 20 to 25: enemies, the world's pieces, the camera and the nuts.</summary>
public class WorldTests
{
    /// <summary>
    /// Works like World.Body but sets gravity scale to 0, so the body moves only as its script
    /// drives it.
    /// </summary>
    static GameObject Floating(string name, float x, float y, string layer = "enemy")
    {
        var g = World.Body(name, x, y, layer);
        g.GetComponent<Rigidbody2D>().gravityScale = 0;
        return g;
    }

    [Fact]
    public void FlyersHeadForThePlayerInSightWithinFortyAndWanderOtherwise()
    {
        World.Level(() =>
        {
            // Both flyers have speed 10: one 8 units left of the start at height 3, the other 60
            // units left.
            Floating("fly", -8, 3).AddComponent<EnemyFlyTowardScript>().speed = 10;
            Floating("far", -60, 3).AddComponent<EnemyFlyTowardScript>().speed = 10;
        });
        Host.Frames(20);
        var fly = World.Find("fly").GetComponent<Rigidbody2D>().velocity;
        // After 20 frames the near flyer heads right and down, toward the player. The far one,
        // beyond forty, only wanders at under 2.5.
        Assert.True(fly.x > 3 && fly.y < 0);
        Assert.True(World.Find("far").GetComponent<Rigidbody2D>().velocity.magnitude < 2.5f);
    }

    [Fact]
    public void HoppersHopTowardThePlayerOnlyJustAfterAContactAndAtMostOnceASecond()
    {
        World.Level(() =>
        {
            // The hopper rests ten units left at height 0.5, with a CollisionRememberer beside its
            // hopping script.
            var hopper = World.Body("hopper", -10, 0.5f, "enemy");
            hopper.AddComponent<CollisionRememberer>();
            hopper.AddComponent<EnemyBounceTowardScript>();
        });
        var body = World.Find("hopper").GetComponent<Rigidbody2D>();
        int hops = 0;
        for (int i = 0; i < 50; i++)
        {
            // A hop is any frame in which vertical speed rises by more than 1. Exactly one hop
            // must happen in 50 frames, and after it the hopper moves right until frame 45.
            float before = body.velocity.y;
            Host.Frame();
            if (body.velocity.y > before + 1) hops++;
            if (hops == 1 && i < 45) Assert.True(body.velocity.x > 0);
        }
        Assert.Equal(1, hops);
    }

    [Fact]
    public void DuplesCopyThemselvesNearThePlayerInSightUpToTheirMax()
    {
        World.Level(() =>
        {
            foreach (var (name, x) in new[] { ("near", -5f), ("far", -19f) })
            {
                // Both duples are kinematic enemy bodies with max 3 and dist 10. Near sits 5 units
                // left of the start, far 19 units left.
                var duple = World.Body(name, x, 3, "enemy", kinematic: true).AddComponent<RandomDuple>();
                duple.duplename = name;
                duple.max = 3;
                duple.dist = 10;
            }
        });
        // Near grows to exactly three and stays there through 200 more frames, while far never
        // copies.
        World.Until(() => World.All("near").Count == 3, 500);
        Host.Frames(200);
        Assert.Equal(3, World.All("near").Count);
        Assert.Single(World.All("far"));
    }

    [Fact]
    public void PiecesFlyOnDestructionShotsGoOnNonEnemyHitsEggsJumpAndAvoidersDodgeEnemies()
    {
        World.Level(() =>
        {
            // Blowing sits at (-20, 10) with one piece prefab and size 1. Its copy, "left behind",
            // stays in the scene for Leave at the end.
            var blowing = Scenes.Make("blowing", -20, 10).AddComponent<BlowingUp>();
            blowing.pieces = new[] { World.Prefab("piece", typeof(Rigidbody2D)) };
            blowing.size = 1;
            UnityEngine.Object.Instantiate(blowing.gameObject, new Vector3(-20, 20, 0), Quaternion.identity).name = "left behind";
            // Three shots are set up: one above the ground near the start, one above the box
            // collider at x 45, and one at x 10. The test expects the first two to be destroyed
            // and "enemy shot" to remain.
            World.Body("shot", 5, 3).AddComponent<DestroyOnImpact>();
            Scenes.Make("rock", 45, 1).AddComponent<BoxCollider2D>();
            World.Body("rock shot", 45, 3).AddComponent<DestroyOnImpact>();
            World.Body("enemy shot", 10, 2.6f).AddComponent<DestroyOnImpact>();
            World.Body("muna", 15, 0.5f).AddComponent<VirusMunaScript>();
            // The avoider's own collider is off. Its child sensor, a trigger of radius 2 carrying
            // AvoidScript, overlaps the enemy-layer intruder 2 units to the right.
            var avoider = Floating("avoider", 30, 5, "Default");
            avoider.GetComponent<CircleCollider2D>().enabled = false;
            var sensor = World.Body("sensor", 30, 5, radius: 2, kinematic: null, trigger: true);
            sensor.transform.parent = avoider.transform;
            sensor.AddComponent<AvoidScript>();
            World.Body("intruder", 32, 5, "enemy", kinematic: true);
        });
        // Right after loading, the avoider already moves left, away from the intruder.
        Assert.True(World.Find("avoider").GetComponent<Rigidbody2D>().velocity.x < 0);
        UnityEngine.Object.Destroy(World.Find("blowing"));
        Host.Frame();
        // Destroying blowing makes ten pieces, some moving faster than 1, and all of them are gone
        // within 80 frames.
        Assert.Equal(10, World.All("piece").Count);
        Assert.True(World.All("piece").Any(p => p.GetComponent<Rigidbody2D>().velocity.magnitude > 1));
        Host.Frames(80);
        Assert.Empty(World.All("piece"));
        Assert.Null(World.Find("shot"));
        Assert.Null(World.Find("rock shot"));
        Assert.NotNull(World.Find("enemy shot"));
        // The muna is still moving, but no faster than 5.2.
        Assert.InRange(World.Find("muna").GetComponent<Rigidbody2D>().velocity.magnitude, 0.01f, 5.2f);

        // The level ending with a piece maker left throws no pieces into the next scene.
        World.Leave();
        Assert.Empty(World.All("piece"));
    }

    [Fact]
    public void WobblersWallsMassCentresJointsBlinksAndTheSlowTurnHoldTheirSettings()
    {
        World.Level(() =>
        {
            // The wobbler floats at (40, 20) and the wall body sits at (50, 20).
            Floating("wobble", 40, 20).AddComponent<WobbleScript>();
            World.Body("wall", 50, 20).AddComponent<WallScript>();
            // The centre is a child at (61, 20.5) of the mass at (60, 20), so the expected centre
            // of mass is the offset (1, 0.5).
            Scenes.Make("centre", 61, 20.5f, World.Body("mass", 60, 20)).AddComponent<MassCenterScript>();
            // Each JointPos marker sits on its own weightless body, at x 70, 71 and 75.
            foreach (var x in new[] { 70f, 71f, 75f })
            {
                var marker = Scenes.Make("joint pos", x, 20, Floating("jointed " + x, x, 20, "Default"));
                marker.tag = "JointPos";
                marker.AddComponent<AutoJointer>();
            }
            Scenes.Make("kives").AddComponent<Animator>().gameObject.AddComponent<KivesBlinkScript>();
            Scenes.Make("spin").AddComponent<SpinAroundScript>();
        });
        Assert.Equal(0, World.Find("wall").GetComponent<Rigidbody2D>().gravityScale);
        Assert.Equal(new Vector2(50, 20), World.Find("wall").GetComponent<SpringJoint2D>().connectedAnchor);
        Assert.Equal(new Vector2(1, 0.5f), World.Find("mass").GetComponent<Rigidbody2D>().centerOfMass);
        var joints = new[] { "jointed 70", "jointed 71", "jointed 75" }.Select(n => World.Find(n).GetComponent<DistanceJoint2D>()).ToList();
        // Exactly one DistanceJoint2D exists. It joins the bodies at 70 and 71, never a body to
        // itself and never the one at 75.
        var joint = Assert.Single(joints, j => j != null);
        Assert.Contains(joint.connectedBody.name, new[] { "jointed 70", "jointed 71" });
        Assert.NotEqual(joint.name, joint.connectedBody.name);
        var spin = World.Find("spin").transform;
        // The spinner stays near zero until StartRotation is called.
        Assert.True(spin.rotation.eulerAngles.z < 1);

        spin.GetComponent<SpinAroundScript>().StartRotation();
        Host.Frames(500);
        // After 500 frames the spinner is at about 50 degrees, and after 500 more it sits at 90.
        // The wobbler has moved at least 0.001 but stays within 10 of its start.
        Assert.Equal(50, spin.rotation.eulerAngles.z, 0);
        Assert.InRange((World.Find("wobble").transform.position - new Vector3(40, 20, 0)).magnitude, 0.001f, 10);
        Host.Frames(500);
        Assert.Equal(90, spin.rotation.eulerAngles.z, 1);
        Assert.Contains("Blink", World.Find("kives").GetComponent<Animator>().triggers);
    }

    [Fact]
    public void TheCameraFollowsThePlayerAndTurnsWithGravity()
    {
        World.Level();
        var cam = World.Find("Main Camera").transform;
        Host.Frames(10, KeyCode.UpArrow);
        // Ten frames of the up arrow leave the camera more than 3 behind the player, and twenty
        // more bring it within 2.
        Assert.True(Vector3.Distance(cam.position, World.Player.transform.position) > 3);
        Host.Frames(20);
        Assert.True(Vector3.Distance(cam.position, World.Player.transform.position) < 2);

        // Upright, gravity turned from where it started is pulled back, and the camera with it.
        cam.GetComponent<CameraGravity>().SetGravityDirection(new Vector2(-1, -3));
        Host.Frames(400);
        Assert.True(Vector2.Dot(Physics2D.gravity.normalized, new Vector2(0, -1)) > 0.999f);
        Assert.True(Vector2.Dot(cam.up, new Vector2(0, 1)) > 0.999f);

        cam.GetComponent<CameraGravity>().StartRotation();
        Host.Frames(200);
        // turned is the gravity angle plus 90, so gravity straight down, at -90 degrees, gives 0.
        // It must pass 30 within 200 frames, with the camera's z matching it and gravity's
        // strength staying 9.81.
        float turned = Mathf.Atan2(Physics2D.gravity.y, Physics2D.gravity.x) * 180 / Mathf.PI + 90;
        Assert.True(turned > 30);
        Assert.Equal(turned, cam.rotation.eulerAngles.z, 0);
        Assert.Equal(9.81f, Physics2D.gravity.magnitude, 2);
    }

    [Fact]
    public void NKeyThrowsTheNutsFromTheSpawnTargetAndEachGoesAfterFiveSeconds()
    {
        World.Level(() =>
        {
            // The spawner at (-10, 10) uses the same prefab for both nut slots, throws four nuts,
            // and aims them from the branch at (-10, 12).
            var spawner = Scenes.Make("tree", -10, 10).AddComponent<NutSpawner>();
            spawner.nut1 = World.Prefab("nut", typeof(Rigidbody2D));
            spawner.nut2 = spawner.nut1;
            spawner.nuts = 4;
            spawner.spawnTarget = Scenes.Make("branch", -10, 12).transform;
        });
        Host.Frame(KeyCode.N);
        Host.Frame();
        // After N and one more frame there are four nuts, and a frame later each moves right
        // faster than 5 and lies right of x -10.
        Assert.Equal(4, World.All("nut").Count);
        Host.Frame();
        Assert.All(World.All("nut"), n => Assert.True(n.GetComponent<Rigidbody2D>().velocity.x > 5 && n.transform.position.x > -10));
        // All four remain after 245 more frames and are gone within the next five.
        Host.Frames(245);
        Assert.Equal(4, World.All("nut").Count);
        Host.Frames(5);
        Assert.Empty(World.All("nut"));
    }
}
