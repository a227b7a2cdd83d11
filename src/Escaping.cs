using UnityEngine;

public class Escaping : MonoBehaviour
{
    // Update is called once per frame
    void Update ()
    {
        // Quits only while Ctrl and Escape are held together.
        if(Input.GetKey(KeyCode.Escape) && Input.GetKey(KeyCode.LeftControl))
        {
            Application.Quit();
        }
	}
}
