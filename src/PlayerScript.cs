/*
 * Drives the player character from keyboard and mouse input each frame. Arrow keys shift the
 * position directly, and A, D and W walk and jump with forces that follow the ground normals
 * sampled by GroundDir. When no rigidbody is found within 4.5 units below, or flymode is on,
 * FlyMoving applies the forces instead. A left click fires a short-lived LineRenderer laser aimed
 * at the mouse. Awake sets firstlevel from Progress: on the first level hard impacts knock off the
 * virusjalka parts one by one, and otherwise Start swaps them all at once. Kills add points, and
 * destroying the player reloads the scene unless dontReload is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerScript : MonoBehaviour
{
    bool lappupois = false;
    /// <summary>
    /// Each flag marks that its scene part has been knocked off in OnCollisionEnter2D, so each part
    /// is swapped at most once.
    /// </summary>
    bool jalka1pois = false;
    bool jalka2pois = false;
    bool jalka3pois = false;
    bool jalka4pois = false;
    bool ruumispois = false;
    /// <summary>
    /// Indexed 0 to 3 for virusjalka1 to virusjalka4, so it needs at least four entries.
    /// </summary>
    public Sprite[] robolegs;
    public Sprite roboface;

    /// <summary>
    /// Sum of the PointsGive values of killed enemies; passed to Progress.MarkAsDefeated.
    /// </summary>
    public int points;

    //This is used only at debug purposes!
    public bool flymode = false;

    public GameObject egg;
    public GameObject lasersprite;
    /// <summary>
    /// Time of the last shot; it gates refiring at 1 s and the laser's 0.3 s lifetime. It starts at
    /// 0, so no shot is accepted before Time.time reaches 1.
    /// </summary>
    float laserstarttime;
    GameObject laser;

    /// <summary>
    /// While jumping with a nonzero jumpdir, A and D no longer call Move, so the takeoff direction
    /// is kept for the whole jump.
    /// </summary>
    bool jumping = false;
    float jumpstart;
    float jumpdir;



    /// <summary>
    /// Set while S is held and cleared by OnGround once ground is found with S released, so the
    /// "ground" event is sent once per press.
    /// </summary>
    bool inceiling= false;
    float ceilingstart;

    float lastshoottime;
    /// <summary>
    /// Refreshed by OnGround; a jump is accepted only within 0.3 s of it.
    /// </summary>
    float lastgroundtime;

    /// <summary>
    /// Averaged surface normal from the last Move; jumps use it to pick a side on slopes, and Move
    /// uses it to reverse walking on ceilings.
    /// </summary>
    Vector2 grounddir;

    /// <summary>
    /// True while Progress has no defeated level yet.
    /// </summary>
    private bool firstlevel;

    /// <summary>
    /// When true, OnDestroy skips the scene reload.
    /// </summary>
    public bool dontReload;

    public List<KeyValuePair<float, KeyValuePair<string, int>>> events;

    private void Awake()
    {
        if (Progress.LatestDefeat() == null)
        {
            firstlevel = true;
        }
        else
        {
            firstlevel = false;
        }
        points = 0;
        grounddir = Physs.up;
        events = new List<KeyValuePair<float, KeyValuePair<string, int>>>();
    }

    void Start()
    {
        if (!firstlevel)
        {
            FullReplace();
        }
    }

    void Update()
    {
        // Position shifts by 0.8 units per frame, so speed depends on frame rate; velocity is
        // zeroed so physics does not add to the shift.
        float speed = 0.8f;

        if (Input.GetKey(KeyCode.LeftArrow))
        {
            transform.position += (Physs.left) * speed;
            GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            transform.position += (Physs.right) * speed;
            GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        }
        if (Input.GetKey(KeyCode.UpArrow))
        {
            transform.position += (Physs.up) * speed;
            GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            transform.position += (Physs.down) * speed;
            GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        }

        // OnGround is called every frame, even in flymode, because it also refreshes
        // lastgroundtime and sends the "ground" event.
        if (OnGround() && !flymode)
        {
            JumpingMoving();
        }
        else
        {
            FlyMoving();
            print(0);
            GetComponent<Animator>().SetTrigger("Idle");
        }

        // Rotates 3 degrees per frame around z.
        if (Input.GetKey(KeyCode.Q))
        {
            transform.Rotate(new Vector3(0, 0, 3f));
        }
        if (Input.GetKey(KeyCode.E))
        {
            transform.Rotate(new Vector3(0, 0, -3f));
        }

        // GroundDir(0) averages both sides, and the negated normal pushes the body toward the
        // surface; "ceiling" is reported every frame the key is held.
        if (Input.GetKey(KeyCode.S))
        {
            var dir = GroundDir(0);
            GetComponent<Rigidbody2D>().AddForce(-dir*12);

            GetComponent<CoolTracker>().Inform("ceiling",0);
            inceiling = true;
            ceilingstart = Time.time;
        }

        // One shot per second at most; on the first level the first shot also destroys the object
        // named lappu.
        if (Input.GetMouseButtonDown(0) &&Time.time - laserstarttime >= 1)
        {
            if (firstlevel)
            {
                Destroy(GameObject.Find("lappu"));
            }
            laserstarttime = Time.time;
            laser = GameObject.Instantiate(lasersprite, Vector3.zero, Quaternion.identity);

            GetComponent<AudioSource>().Play();
            GetComponent<Animator>().SetTrigger("Laser");
        }

        // The laser is redrawn every frame so it follows both the player and the mouse. The ray
        // ignores the player and enemy layers and layer index 5.
        if (laser != null)
        {
            const float maxdist = 200;

            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            var dir = (mousePos - transform.position).normalized;

            RaycastHit2D rayHit = Physics2D.Raycast(transform.position, dir, maxdist, ~(LayerMask.GetMask("player") | LayerMask.GetMask("enemy") | (1 << 5)));

            // The start point is offset from the body along its own up and right axes and moved 3
            // units along Vector3.back.
            laser.GetComponent<LineRenderer>().SetPosition(0, transform.position  + 3f*Vector3.back +  0.65f * transform.up - 0.6f * transform.right);
            // Ends at the hit point when something is hit within 200 units; otherwise it ends 200
            // units along the aim.
            if (rayHit.collider != null && rayHit.distance < maxdist)
            {
                laser.GetComponent<LineRenderer>().SetPosition(1, (Vector3)rayHit.point + 3f * Vector3.back);
            }
            else
            {
                laser.GetComponent<LineRenderer>().SetPosition(1, transform.position + dir * maxdist + 3f*Vector3.back);
            }


        }

        // Each laser lasts 0.3 s while shots are 1 s apart, so only one exists at a time.
        if (laser != null && Time.time - laserstarttime > 0.3f)
        {
            Destroy(laser);
        }

        // Holding H, O and P together records the current scene as defeated with the current
        // points and loads "overworld". dontReload is set first so OnDestroy does not reload the
        // old scene.
        if (Input.GetKey(KeyCode.H) && Input.GetKey(KeyCode.O) && Input.GetKey(KeyCode.P))
        {
            dontReload = true;
            Progress.MarkAsDefeated(SceneManager.GetActiveScene().name, points);
            SceneManager.LoadScene("overworld");
        }

        // Holding H, L and T together sets both health values to 1000000.
        if (Input.GetKey(KeyCode.H) && Input.GetKey(KeyCode.L) && Input.GetKey(KeyCode.T))
        {
            GetComponent<HealthScript>().orighealth = 1000000;
            GetComponent<HealthScript>().health = 1000000;
        }
    }

    /// <summary>
    /// The enemy must carry PointsGive; its points are reported to CoolTracker and added to the
    /// total.
    /// </summary>
    public void IKilled(GameObject enemy)
    {
        GetComponent<CoolTracker>().Inform("kill", enemy.GetComponent<PointsGive>().points);
        points += enemy.GetComponent<PointsGive>().points;
    }

    /// <summary>
    /// Spawns 30 eggs 1.5 units below the player along its down axis, scattered within a radius of
    /// 2.
    /// </summary>
    public void LayEggs()
    {
        for (int i = 0; i < 30; i++)
        {
            GameObject.Instantiate(egg, transform.position - transform.up * 1.5f + (Vector3)(Random.insideUnitCircle * 2f), Quaternion.identity);

        }
    }

    /// <summary>
    /// Ground movement. With both A and D held, Move runs both ways, dirnow ends at 0 and the Idle
    /// trigger fires.
    /// </summary>
    void JumpingMoving()
    {
        float dirnow = 0;

        if (Input.GetKey(KeyCode.D))
        {
            if(!jumping || jumpdir == 0)
            {
                Move(1);
            }
            dirnow += 1;
        }

        if (Input.GetKey(KeyCode.A)) {
            if (!jumping || jumpdir == 0)
            {
                Move(-1);
            }
            dirnow -= 1;
        }

        if (dirnow == 0)
        {
            GetComponent<Animator>().SetTrigger("Idle");
            print(0);
        }

        
        // A jump needs W just pressed, no jump in progress, at least 0.8 s since the last takeoff
        // and ground seen within the last 0.3 s.
        if (!flymode && Input.GetKeyDown(KeyCode.W) && !jumping && Time.time - jumpstart > 0.8f && Time.time - lastgroundtime < 0.3f)
        {
            jumping = true;
            jumpdir = dirnow;
            jumpstart = Time.time;

            // On a slope, a normal leaning left (dot above 0.3) forces jumpdir to -1 and one
            // leaning right forces 1, overriding the keys.
            if (Vector2.Dot(Physs2.left, grounddir) > 0.3f){
                jumpdir = -1;
            }
            else if (Vector2.Dot(Physs2.right, grounddir) > 0.3f)
            {
                jumpdir = 1;
            }
        }

        // Force along the body's up axis is 30 for the first 0.25 s and 15 after that.
        if (jumping)
        {
            float force_multip = 30;
            if (Time.time - jumpstart > 0.25f)
            {
                force_multip = 15;
            }
            GetComponent<Rigidbody2D>().AddForce(transform.up * force_multip);
        }

        // The jump ends when W is released or after 0.5 s. Holding W gives 0.25 s at 30 and 0.25 s
        // at 15; the next jump can start 0.8 s after takeoff.
        if (Input.GetKeyUp(KeyCode.W) || Time.time - jumpstart > 0.5f)
        {
            jumping = false;
        }
    }

    /// <summary>
    /// Outside flymode, D and A each apply 4 and then 2, so 6 per frame sideways; in flymode only W
    /// acts, pushing 12 along the body's up axis.
    /// </summary>
    void FlyMoving()
    {

        if (!flymode)
        {
            if (Input.GetKey(KeyCode.D))
            {
                GetComponent<Rigidbody2D>().AddForce((Physs.right * 4));
            }
            if (Input.GetKey(KeyCode.A))
            {
                GetComponent<Rigidbody2D>().AddForce((Physs.left * 4));
            }
        }

        if (!flymode)
        {

            if (Input.GetKey(KeyCode.D))
            {
                GetComponent<Rigidbody2D>().AddForce((Physs.right * 2));
            }
            if (Input.GetKey(KeyCode.A))
            {
                GetComponent<Rigidbody2D>().AddForce((Physs.left * 2));
            }
        }

        if (flymode && !jumping && Input.GetKey(KeyCode.W))
        {


            GetComponent<Rigidbody2D>().AddForce(transform.up * 12);
        }
    }

    /// <summary>
    /// With dir 0 it returns the normalized sum of both sides. Otherwise it casts 10 rays of length
    /// 4 down the body's axis, starting 0.2 units apart toward dir (0 to 1.8 units), and averages
    /// the normals of hits that have a rigidbody. Normals (0,1), (0,1) and (0.6,0.8) sum to
    /// (0.6,2.8) and normalize to about (0.21,0.98). With no hits it returns zero.
    /// </summary>
    Vector2 GroundDir(float dir)
    {
        if (dir == 0)
        {
            return (GroundDir(-1) + GroundDir(1)).normalized;
        }

        Vector3 realr = transform.right * dir;

        int checks = 10;
        Vector2[] vecs = new Vector2[checks];
        int count = 0;
        Vector2 aggregate = Vector2.zero;
        for (int i = 0; i < checks; i++)
        {
            var ch = Physics2D.Raycast(transform.position + realr*i*0.2f, -transform.up, 4, ~(LayerMask.GetMask("player") | (1 << 5)));
            if (ch.rigidbody != null && ch.distance <= 4)
            {

                count += 1;
                aggregate += ch.normal;
            }

        }

        if (count != 0)
        {
            return (aggregate / count).normalized;
        }
        else {
            return Vector2.zero;
        }
    }

    /// <summary>
    /// The tangent (n.y, -n.x) times dir runs along the surface: a flat normal (0,1) with dir 1
    /// gives (1,0). If the normal points downward (dot with Physs.down above 0.1), the direction is
    /// reversed and the force drops from 40 to 5. A zero normal gives no force.
    /// </summary>
    void Move(float dir)
    {
        if (dir < 0)
        {
            GetComponent<Animator>().SetTrigger("WalkLeft");
        }
        else
        {
            GetComponent<Animator>().SetTrigger("WalkRight");
        }

        print(dir);

        grounddir = GroundDir(dir);

        float multip = 40;

        Vector2 gr = dir * new Vector2(grounddir.y, -grounddir.x);

        if (Vector2.Dot(grounddir,Physs.down) > 0.1f)
        {
            dir *= -1;
            gr *= -1;
            multip = 5;
        }


        // Force is added only while speed along the tangent is below 8, which caps walking speed.
        if (Vector2.Dot(GetComponent<Rigidbody2D>().velocity, gr) < 8)
        {
            GetComponent<Rigidbody2D>().AddForce(dir * new Vector2(grounddir.y, -grounddir.x) * multip);
        }
    }

    /// <summary>
    /// Losing the player reloads the level, unless dontReload is set or the scene is unloading.
    /// </summary>
    void OnDestroy()
    {
        // The laser is a separate object, so it is removed here with the player.
        if (laser != null)
        {
            Destroy(laser);
        }

        if (dontReload || !gameObject.scene.isLoaded)
        {
            return;
        }
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    bool OnGround()
    {
        // Casts 4.5 units down the body's axis, ignoring the player layer and layer index 5; only
        // a hit with a rigidbody counts as ground.
        RaycastHit2D rayHit = Physics2D.Raycast(transform.position, -transform.up, 4.5f, ~(LayerMask.GetMask("player") | (1 << 5)));
        if (rayHit.rigidbody != null)
        {
            lastgroundtime = Time.time;
            // Back on the ground after pressing S, the ceiling trick can be congratulated again.
            if (inceiling && !Input.GetKey(KeyCode.S))
            {
                inceiling = false;
                GetComponent<CoolTracker>().Inform("ground", 0);
            }
            return true;
        }
        else
        {
        return false;
        }
    }

    /// <summary>
    /// Runs every physics step of contact. A DamageDealer on the other body deals its damage each
    /// step, pushes the player away with 150 and the other body away with 50.
    /// </summary>
    public void OnCollisionStay2D(Collision2D collision)
    {
        DamageDealer deal = collision.rigidbody.gameObject.GetComponent<DamageDealer>();
        if (!deal)
        {
            return;
        }
        GetComponent<HealthScript>().TakeDamage(deal.damage);
        GetComponent<Animator>().SetTrigger("TakeDamage");

        GetComponent<Rigidbody2D>().AddForce(-150 * (collision.transform.position - transform.position).normalized);
        collision.rigidbody.AddForce(50 * (collision.transform.position - transform.position).normalized);

    }

    //hahmo lähteekin jakautumaan palasiksi

    public void OnCollisionEnter2D(Collision2D collision)
    {

        // Only on the first level and only for impacts faster than 10. Each remaining leg has a 1
        // in 4 chance per impact (Random.Range(0,4) gives 0 to 3), and the body goes only after
        // all four legs. Insta drops a loose copy of the old sprite before the robot sprite
        // replaces it.
        if (!firstlevel)
        {
            return;
        }
        if(collision.relativeVelocity.magnitude > 10)
        {
            if (!jalka1pois && Random.Range(0, 4) == 0)
            {
                Insta(GameObject.Find("virusjalka1").GetComponent<SpriteRenderer>().sprite, GameObject.Find("virusjalka1").transform.position);
                GameObject.Find("virusjalka1").GetComponent<SpriteRenderer>().sprite = robolegs[0];
                GameObject.Find("virusjalka1").GetComponent<SpriteRenderer>().enabled = false;
                GameObject.Find("virusjalka1").GetComponent<SpriteRenderer>().enabled = true;

                jalka1pois = true;
            }
            if (!jalka2pois && Random.Range(0, 4) == 0)
            {
                Insta(GameObject.Find("virusjalka2").GetComponent<SpriteRenderer>().sprite, GameObject.Find("virusjalka2").transform.position);
                GameObject.Find("virusjalka2").GetComponent<SpriteRenderer>().sprite = robolegs[1];
                GameObject.Find("virusjalka2").GetComponent<SpriteRenderer>().enabled = false;
                GameObject.Find("virusjalka2").GetComponent<SpriteRenderer>().enabled = true;
                jalka2pois = true;
            }
            if (!jalka3pois && Random.Range(0, 4) == 0)
            {
                Insta(GameObject.Find("virusjalka3").GetComponent<SpriteRenderer>().sprite, GameObject.Find("virusjalka3").transform.position);
                GameObject.Find("virusjalka3").GetComponent<SpriteRenderer>().sprite = robolegs[2];
                GameObject.Find("virusjalka3").GetComponent<SpriteRenderer>().enabled = false;
                GameObject.Find("virusjalka3").GetComponent<SpriteRenderer>().enabled = true;
                jalka3pois = true;
            }
            if (!jalka4pois && Random.Range(0, 4) == 0)
            {
                Insta(GameObject.Find("virusjalka4").GetComponent<SpriteRenderer>().sprite, GameObject.Find("virusjalka4").transform.position);
                GameObject.Find("virusjalka4").GetComponent<SpriteRenderer>().sprite = robolegs[3];
                GameObject.Find("virusjalka4").GetComponent<SpriteRenderer>().enabled = false;
                GameObject.Find("virusjalka4").GetComponent<SpriteRenderer>().enabled = true;
                jalka4pois = true;
            }
            if (!ruumispois && jalka1pois && jalka2pois && jalka3pois && jalka4pois)
            {
                Insta(GameObject.Find("virus_ruumis").GetComponent<SpriteRenderer>().sprite, GameObject.Find("virus_ruumis").transform.position);
                GameObject.Find("virus_ruumis").GetComponent<SpriteRenderer>().sprite = roboface;
                GameObject.Find("virus_ruumis").GetComponent<SpriteRenderer>().enabled = false;
                GameObject.Find("virus_ruumis").GetComponent<SpriteRenderer>().enabled = true;
                ruumispois = true;
            }
        }

    }


    /// <summary>
    /// Swaps every part to its robot sprite at once and removes lappu; the flags stay false, but
    /// OnCollisionEnter2D returns early outside the first level.
    /// </summary>
    void FullReplace()
    {
        GameObject.Find("virusjalka1").GetComponent<SpriteRenderer>().sprite = robolegs[0];
        GameObject.Find("virusjalka1").GetComponent<SpriteRenderer>().enabled = false;
        GameObject.Find("virusjalka1").GetComponent<SpriteRenderer>().enabled = true;

        GameObject.Find("virusjalka2").GetComponent<SpriteRenderer>().sprite = robolegs[1];
        GameObject.Find("virusjalka2").GetComponent<SpriteRenderer>().enabled = false;
        GameObject.Find("virusjalka2").GetComponent<SpriteRenderer>().enabled = true;
        GameObject.Find("virusjalka3").GetComponent<SpriteRenderer>().sprite = robolegs[2];
        GameObject.Find("virusjalka3").GetComponent<SpriteRenderer>().enabled = false;
        GameObject.Find("virusjalka3").GetComponent<SpriteRenderer>().enabled = true;
        GameObject.Find("virusjalka4").GetComponent<SpriteRenderer>().sprite = robolegs[3];
        GameObject.Find("virusjalka4").GetComponent<SpriteRenderer>().enabled = false;
        GameObject.Find("virusjalka4").GetComponent<SpriteRenderer>().enabled = true;
        GameObject.Find("virus_ruumis").GetComponent<SpriteRenderer>().sprite = roboface;
        GameObject.Find("virus_ruumis").GetComponent<SpriteRenderer>().enabled = false;
        GameObject.Find("virus_ruumis").GetComponent<SpriteRenderer>().enabled = true;


        Destroy(GameObject.Find("lappu"));
    }

    /// <summary>
    /// Builds a loose piece on the player layer, so the player's own ground and laser rays pass
    /// through it. It gets a 0.1 mass body, angular drag 5 and a 0.2 radius circle collider.
    /// </summary>
    public void Insta(Sprite s, Vector3 pos)
    {
        GameObject g = new GameObject();
        g.layer = LayerMask.NameToLayer("player");
        g.AddComponent<Rigidbody2D>().mass = 0.1f;
        g.GetComponent<Rigidbody2D>().angularDrag = 5;
        g.AddComponent<CircleCollider2D>().radius = 0.2f;
        g.AddComponent<SpriteRenderer>().sprite = s;
        g.transform.position = pos;

    }
}
