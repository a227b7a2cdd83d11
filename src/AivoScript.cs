/*
 * Makes the object, once StartIt has run, fire bullets at the object named player in one-second
 * bursts, each fixed step having a one-in-five chance to shoot.
 */
using UnityEngine;

public class AivoScript : MonoBehaviour {
    public GameObject bullet;
    bool alive;
    float starttime, lastshoot;

    public void StartIt()
    {
        alive = true;
        starttime = Time.time;
        lastshoot = Time.time + 5.0f;
        GetComponent<Animator>().SetBool("move", true);
    }

    void FixedUpdate()
    {
        if (!alive)
        {
            return;
        }
        // Sets the burst rhythm: with StartIt at 0 the first window is 5 to 6, and past 9 it
        // resets to about 9 to 10, then every 4 seconds.
        if(Time.time > lastshoot+4.0f)
        {
            lastshoot = Time.time;
        }
        if (Time.time > lastshoot && Time.time < lastshoot + 1.0f)
        {
            if (Random.Range(0, 5)==0)
            {
                Vector3 dir = GameObject.Find("player").transform.position - transform.position;
                GameObject nb = Object.Instantiate(bullet, transform.position, Quaternion.identity);
                nb.GetComponent<Rigidbody2D>().velocity=(dir*1.5f);
                Destroy(nb, 0.9f);
            }
        }
    }
}
