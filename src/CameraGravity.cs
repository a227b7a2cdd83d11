/*
 * Keeps 2D physics gravity and the camera's roll in step. While upright, gravity eases back to the
 * direction it had at Start; after StartRotation it swings each frame toward a fixed tilted
 * direction. Each change rotates the camera by the same angle while the strength of gravity stays
 * the same.
 */
using UnityEngine;

public class CameraGravity : MonoBehaviour {
    public Vector2 gravity, origgravity;
    public bool upright;
    float falltime;
    // Start, not Awake, so that gravity is read after BearScript's Awake has reset it.
    public void Start()
    {
        upright = true;
        origgravity = Physics2D.gravity;
        gravity = Physics2D.gravity;

    }
    public void StartRotation()
    {
        upright = false;
        falltime = Time.time;
    }

    public void Update()
    {
        if (upright)
        {
            SetGravityDirection(Physics2D.gravity+Random.insideUnitCircle*0.001f);
            float dir = Mathf.Atan2(gravity.y, gravity.x);
            float soll = Mathf.Atan2(origgravity.y, origgravity.x);
            // Stops easing once the heading is within 0.01 radians of the original one.
            if (Mathf.Abs(dir - soll) > 0.01f)
            {
                gravity = Vector2.Lerp(gravity, origgravity, 0.006f);
                SetGravityDirection(gravity);
            }
        }
        else
        {
            // Takes origgravity turned a quarter counter-clockwise minus half of itself: from
            // (0,-9.81) that is (9.81,4.905), normalized to about (0.89,0.45).
            Vector2 goal = (new Vector2(-origgravity.y, origgravity.x) - origgravity / 2.0f).normalized;
            Vector2 soll = Vector2.Lerp(gravity, goal, 0.03f);
            
            SetGravityDirection(soll);
        }
    }
    public void SetGravity(Vector2 grav)
    {

        gravity = grav;
        Physics2D.gravity = grav;
    }

    /// <summary>
    /// Rotates gravity to grav's heading at the current magnitude and rolls the camera by the
    /// change in angle, converted to degrees.
    /// </summary>
    public void SetGravityDirection(Vector2 grav)
    {
        gravity = Physics2D.gravity;
        float oldrot = Mathf.Atan2(gravity.y, gravity.x);
        float newrot = Mathf.Atan2(grav.y, grav.x);
        float dif = newrot - oldrot;


        float oldmag = Physics2D.gravity.magnitude;
        gravity = grav.normalized * oldmag;
        Physics2D.gravity = gravity;

        transform.Rotate(new Vector3(0, 0, dif / (Mathf.PI * 2.0f) * 360.0f));
    }

}
