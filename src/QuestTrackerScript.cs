using UnityEngine;
using UnityEngine.UI;

public class QuestTrackerScript : MonoBehaviour
{
    public string[] TODO;
    public bool[] done;
    public Text special;
    // Start is called before the first frame update
    void Start()
    {
        done = new bool[TODO.Length];
        for(int i = 0; i < TODO.Length; i++)
        {
            done[i] = false;
        }
    }

    public void Did(int idx)
    {
        done[idx] = true;
        
    }

    public void End()
    {
        done[done.Length - 1]=  true;
    }

    public void ShowSpecial(string what)
    {
        special.text = what;
    }
}
