using UnityEngine;

public class PopofyScript : MonoBehaviour
{
    public GameObject popo;
    // Start is called before the first frame update
    void Start()
    {
        // Places ten blobs at random within x -13 to 27 and y -630 to -21, since the integer Range
        // excludes the maximum.
        for(int i = 0; i < 10; i++)
        {
            Vector3 pos = new Vector3(Random.Range(-13, 28), Random.Range(-630, -20));
            GameObject.Instantiate(popo, pos, Quaternion.identity);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
