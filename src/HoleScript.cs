/*
 * Spawns the popo prefab at this position with a 1-in-10 chance per physics step, and stops once
 * count passes 300, so at most 301 are made.
 */
using UnityEngine;

public class HoleScript : MonoBehaviour
{
    public GameObject popo;

    int count;

    void FixedUpdate()
    {
        if (count > 300)
        {
            return;
        }

        if (Random.Range(0, 10) == 0)
        {
            Instantiate(popo, transform.position, Quaternion.identity);
            count++;
        }
    }
}
