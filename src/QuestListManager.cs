using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestListManager : MonoBehaviour {

    public GameObject questPrefab;
    public RectTransform list;
    QuestTrackerScript tracker;

    List<QuestObjective> objectives = new List<QuestObjective>();


    // Use this for initialization
    void Start () {
        tracker= GameObject.Find("QuestTracker").GetComponent<QuestTrackerScript>();
        foreach (string v in tracker.TODO)
        {
            var a=Instantiate(questPrefab, list).GetComponent<QuestObjective>();
            a.Init(v);
            objectives.Add(a);
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (tracker.done.Length > 0)
        {
            for (int i = 0; i < tracker.done.Length; i++)
            {
                if (tracker.done[i])
                {
                    objectives[i].Check();
                }
            }
        }
        
	}
}
