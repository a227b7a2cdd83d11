/*
 * Shows a short on-screen label praising player stunts: a kill combo, a full flip, or a ceiling
 * touch. Other code reports events through Inform, and Update expires the ceiling and kill state
 * on timers. FixedUpdate records the body's rotation each physics step into a fixed-length
 * history, and Flip sums that history to detect more than one full turn. OnGUI chooses one message
 * at a time and holds it for half a second before choosing again. Start must run first, because it
 * creates the rotation history and takes the events list from the PlayerScript on the same object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CoolTracker : MonoBehaviour {
    /// <summary>
    /// Holds the same list object as PlayerScript.events, so changes made through either reference
    /// are seen by both; XingEvent matches entries by their inner string key.
    /// </summary>
    List<KeyValuePair<float, KeyValuePair<string, int>>> events;

    List<float> rotationtracking;
    /// <summary>
    /// Length of the rotation history in physics steps; Flip only reads entries 50 to 149, the
    /// newest 100 samples.
    /// </summary>
    const int rotationtrackinglength = 150;

    float total;

    string currev;

    float currevstart;

    // Use this for initialization
    void Start () {
        currev = string.Empty;

        rotationtracking = new List<float>();

        events = GetComponent<PlayerScript>().events;
	}

    void FixedUpdate()
    {
        // Trims from the front, so the list holds at most 150 samples with the oldest first.
        while (rotationtracking.Count >= rotationtrackinglength)
        {
            rotationtracking.RemoveAt(0);
        }
        rotationtracking.Add(GetComponent<Rigidbody2D>().rotation);
    }

    bool ceiling;
    bool ceilingcooloff;
    bool ceilingcongrat;
    float lastceiling;

    int killcombo;
    float lastkill;

    float lastflip;

    void OnGUI()
    {
        string ev = string.Empty;
        // While a message is under half a second old it stays on screen, and neither Flip nor the
        // combo is checked.
        if (Time.time - currevstart < 0.5f)
        {
            ev = currev;
        } else
        {
            // Precedence is kill combo, then flip, then ceiling; while a combo is showing, a
            // detected flip is not consumed and can still be praised once the combo resets.
            bool flip = Flip();
            if (killcombo > 0)
            {
                ev = "KILL x " + killcombo;
            }
            else if (flip)
            {
                ev = "NICE FLIP!";
                // Clearing the history makes Flip return false until 150 fresh samples exist, so
                // one rotation is praised only once.
                rotationtracking = new List<float>();
                lastflip = Time.time;
            }
            else if (ceiling && !ceilingcongrat)
            {
                ev = "NICE CEILING ACTION!";
                // Limits the ceiling message to one showing per ceiling touch, until Inform clears
                // the flag again.
                ceilingcongrat = true;
            }
            // Only a real message restarts the half-second hold; an empty one leaves currevstart
            // unchanged, so the next frame checks again.
            if (ev != string.Empty)
            {
                currevstart = Time.time;
                currev = ev;
            }
        }
        GUI.Label(new Rect(0, 120, 300, 60), ev);
    }

    void Update()
    {
        // The ceiling state lapses half a second after the last "ceiling" report, so the praise
        // needs a recent touch.
        if (Time.time - lastceiling > 0.5f)
        {
            ceiling = false;
        }

        // A kill combo ends once 3 seconds pass without a "kill" report.
        if(Time.time - lastkill > 3.0f)
        {
            killcombo = 0;
        }
    }

    public void Inform(string ev, int deets)
    {
        // Only the first ceiling report after a "ground" report arms the praise, because
        // ceilingcooloff stays set until then; later reports only refresh lastceiling.
        if (ev == "ceiling")
        {
            lastceiling = Time.time;
            if (!ceilingcooloff)
            {
                ceiling = true;
                ceilingcooloff = true;
                ceilingcongrat = false;
            }
        }
        if (ev == "ground")
        {
            ceilingcooloff = false;
        }
        if(ev == "kill")
        {
            killcombo++;
            lastkill = Time.time;
        }
    }

    /// <summary>
    /// Linear scan that returns true if any entry in the shared events list has the given name, and
    /// false for an empty list.
    /// </summary>
    public bool XingEvent(string x)
    {

        foreach (var e in events)
        {
            if (e.Value.Key == x)
            {
                return true;
            }
        }

        return false;
    }

    void EraseXingEvent(string x)
    {
        bool doit = false;
        KeyValuePair<float, KeyValuePair<string, int>> toremove = events[0];
        foreach (var e in events)
        {
            if (!doit)
            {
                if (e.Value.Key == x)
                {
                    toremove = e;
                }
            }
            doit = true;
        }
        if (doit)
        {
            events.Remove(toremove);
        }
    }

    /// <summary>
    /// Returns false until the history is full, then measures the net rotation over the newest 100
    /// samples.
    /// </summary>
    public bool Flip()
    {
        if(rotationtracking.Count < rotationtrackinglength)
        {
            return false;
        }

        total = 0;
        for(int i = 50; i < 149; i++)
        {
            // Each step is wrapped into the range -180 to 180: 350 to 10 gives a raw -340, Repeat
            // turns it into 20, and 20 is kept; 10 to 350 gives 340, which is over 180 and becomes
            // -20.
            float delta = rotationtracking[i + 1] - rotationtracking[i];
            delta = Mathf.Repeat(delta, 360);
            if(delta > 180)
            {
                delta -= 360;
            }
            total += delta;
        }
        // Adding 99 such steps and needing a magnitude above 360 means more than one full turn in
        // either direction.
        return Mathf.Abs(total) > 360;
    }
}
