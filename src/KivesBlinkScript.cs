/*
 * Fires the animator's Blink trigger with a 1-in-80 chance each frame, so the blink rate depends
 * on the frame rate.
 */
using System;
using UnityEngine;

public class KivesBlinkScript : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        if (UnityEngine.Random.Range(0, 80) == 0)
        {
            GetComponent<Animator>().SetTrigger("Blink");
        }
    }
}
