/*
 * Runs a level in zero gravity that releases bubble colonies and then a pack of keuhk creatures
 * from a budget of 400 spawns. Each frame it reports quest step 0 once poppedbubbles is above
 * zero, and step 1 once it is above 100; this class only resets that public count. With a 1-in-150
 * chance per frame, it spawns 25 bubbles of one random type around a point within 40 units of (16,
 * -60). Once the remaining budget is 25 or less at the start of a colony, that colony's first
 * bubble gets SpecialBubble.
 */
using System;
using UnityEngine;

public class KeuhkoScript : MonoBehaviour {

    public GameObject[] bubbles;
    public GameObject keuhk;

    int num;

    public int poppedbubbles;

    bool bunched;

	// Use this for initialization
	void Start ()
    {
        num = 400;
        // Physics2D.gravity is global, so every body loses gravity, and the Physs directions,
        // which are derived from gravity, become zero vectors.
        Physics2D.gravity = new Vector2(0.0f, 0.0f);
        this.poppedbubbles = 0;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (this.poppedbubbles > 0)
        {
            // These reports repeat every frame while their condition holds, not just once.
            GameObject.Find("QuestTracker").GetComponent<QuestTrackerScript>().Did(0);
        }

        if (this.poppedbubbles > 100)
        {
            GameObject.Find("QuestTracker").GetComponent<QuestTrackerScript>().Did(1);
        }


        // When the budget is used up, the rest of Update does not run, including the pack check
        // below.
        if (num <= 0)
        {
            return;
        }

        if (UnityEngine.Random.Range(0, 150) == 0)
        {
            int type = UnityEngine.Random.Range(0, bubbles.Length);
            Vector3 colonyLoc = new Vector3(16,-60,0) + UnityEngine.Random.insideUnitSphere * 40;
            // Flattens the random sphere point onto z = 0.
            colonyLoc = new Vector3(colonyLoc.x, colonyLoc.y, 0);
            bool special = false;
            if(num <= 25)
            {
                special = true;
            }
            for(int i = 0; i < 25; i++)
            {
                Vector3 offset = UnityEngine.Random.insideUnitSphere * 10;
                offset = new Vector3(offset.x, offset.y, 0);
                GameObject bubble = GameObject.Instantiate(bubbles[type], colonyLoc + offset, Quaternion.identity);
                if(special && i == 0)
                {
                    bubble.AddComponent<SpecialBubble>();
                }
                // Worked budget: starting from 400, fifteen colonies leave 25, which triggers the
                // pack of 15 and leaves 10; the next colony is special and drives num to -15,
                // which ends spawning.
                num--;
            }
        }

        if(num < 50 && !bunched)
        {
            Vector3 placeLoc = new Vector3(0, 0, 0);
            // The pack appears at (16, -60) when the player is within 30 units of the origin, and
            // at the origin otherwise.
            if(GameObject.Find("player").transform.position.magnitude < 30)
            {
                placeLoc = new Vector3(16, -60, 0);
            }
            bunched = true;
            for(int i = 0; i < 15; i++)
            {
                Vector3 offset = UnityEngine.Random.insideUnitSphere * 10;
                offset = new Vector3(offset.x, offset.y, 0);
                Instantiate(keuhk, placeLoc + offset, Quaternion.identity);
                num--;
            }
            GameObject.Find("QuestTracker").GetComponent<QuestTrackerScript>().ShowSpecial("YOU'VE GOT COMPANY!");
        }
	}
}
