/*
 * Each frame writes Progress.TotalPoints into the Text on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreShower : MonoBehaviour
{
    Text t;
    void Start()
    {
        t = GetComponent<Text>();
    }
    
    void Update()
    {
        t.text = Progress.TotalPoints().ToString();
    }
}
