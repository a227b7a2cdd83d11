/*
 * Rotates around z. Before StartRotation the angle is sin(0.1 × whole five-second steps) degrees,
 * so at Time.time 12 it is sin(0.2), about 0.2. After StartRotation it turns 5 degrees per second,
 * capped at 90.
 */
using UnityEngine;

public class SpinAroundScript : MonoBehaviour
{
    bool rotate = false;
    float rotstart;
    public void StartRotation()
    {
        rotstart = Time.time;
        rotate = true;
    }

    void FixedUpdate()
    {
        if (!rotate)
        {

            transform.rotation = Quaternion.Euler(0, 0, Mathf.Sin(0.1f*(int)(Time.time/5f)));
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 0, Mathf.Min(90, 5 * (Time.time - rotstart)));
        }
    }
}
