/*
 * Moves the camera toward followed each frame, keeping its own z: 0.25 units, scaled by speedormul
 * when that is non-zero, or 1 unit after it lags more than 5 units, until it is back within 2.
 */
using UnityEngine;

public class CamFollow : MonoBehaviour {
    public GameObject followed;
    bool speedmode;
    public float speedormul;

    void Update()
    {
        float moveamt = 0.25f;
        if (speedormul != 0.0f)
            moveamt *= speedormul;
        Vector3 a = followed.transform.position;
        if (Vector3.Distance(transform.position, a) > 5.0f)
            speedmode = true;
        if (Vector3.Distance(transform.position, a) < 2.0f)
            speedmode = false;
        if (speedmode)
            moveamt = 1.0f;
        a=Vector3.MoveTowards(transform.position, a, moveamt);
        transform.position = new Vector3(a.x, a.y, transform.position.z);
    }
}
