/*
 * Lets an object copy itself once when the player is near. Each frame, while the object named
 * player is within dist, a 1 in 15 roll must pass and the player must be in line of sight. The
 * copy is made only while fewer than max objects share this duplename.
 */
using UnityEngine;

public class RandomDuple : MonoBehaviour
{
    public string duplename;
    public int max;
    public float dist;
    public bool already = false;
    public void Update()
    {
        if (already)
        {
            return;
        }

        var pla = GameObject.Find("player");

        if (!pla)
        {
            return;
        }

        

        if (Vector3.Distance(pla.transform.position, transform.position) < dist && Random.Range(0, 15) == 0)
        {
            // Ignores the enemy layer and layer index 5; if anything else is hit first, no copy is
            // made.
            RaycastHit2D rayHit = Physics2D.Raycast(transform.position, (pla.transform.position - transform.position).normalized, dist, ~(LayerMask.GetMask("enemy") | (1 << 5)));
            if(rayHit.rigidbody != pla.GetComponent<Rigidbody2D>())
            {
                return;
            }

            var allduples = FindObjectsOfType<RandomDuple>();
            int count = 0;
            for(int i = 0; i < allduples.Length; i++)
            {
                if (allduples[i].duplename == duplename)
                {
                    count += 1;
                }
            }

            if (count < max)
            {
                // Cloned before already is set, so the copy starts with already false and can copy
                // itself in turn until the count reaches max.
                Instantiate(gameObject, transform.position, transform.rotation);
                already = true;
            }
        }
    }
}
