/*
 * Throws a burst of nuts when SpawnDemNuts is called, or when N is released while FakeInput's
 * debug switch is on.
 */
using System;
using UnityEngine;

public class NutSpawner : MonoBehaviour
{
    public GameObject nut1;
    public GameObject nut2;

    public Transform spawnTarget;

    public int nuts;

    public void SpawnDemNuts()
    {
        for (int i = 0; i < this.nuts; i++)
        {
            // Each nut is one of two prefabs, with even odds.
            GameObject which = UnityEngine.Random.Range(0, 2) == 0 ? this.nut1 : this.nut2;
            GameObject nut = GameObject.Instantiate(which, this.spawnTarget.position, Quaternion.identity);
            // The horizontal part follows the sign of this object's x scale, so flipping the
            // spawner flips the throw; the random vertical part spreads the nuts.
            Vector2 force = new Vector2(this.transform.localScale.x, UnityEngine.Random.Range(-0.5f, 0.5f));
            // The integer Range gives a force from 300 to 599, and each nut is removed after 5
            // seconds.
            nut.GetComponent<Rigidbody2D>().AddForce(force.normalized * UnityEngine.Random.Range(300, 600));
            GameObject.Destroy(nut, 5);
        }
    }

    void Update()
    {
        if (FakeInput.GetKeyUp(KeyCode.N))
        {
            this.SpawnDemNuts();
        }
    }
}
