/*
 * When destroyed while its scene is still loaded, scatters amt random pieces (10 when amt is zero)
 * within size of its position, with random spin and speed, and removes each after 0.5 to 1.5
 * seconds.
 */
using UnityEngine;

public class BlowingUp : MonoBehaviour {
    public GameObject[] pieces;
    public float size;
    public int amt;
    private void OnDestroy()
    {
        // An unloading scene destroys it too; that is no blast.
        if (!gameObject.scene.isLoaded)
            return;
        if (amt==0)
            amt = 10;
        for (int i = 0; i < amt; i++)
        {
            int which=Random.Range(0, pieces.Length);
            Vector2 move = Random.insideUnitCircle*size;
            GameObject a=Instantiate(pieces [which], transform.position+((Vector3)move), Quaternion.Euler( new Vector3(0, 0, Random.Range(0, 360))));
            a.GetComponent<Rigidbody2D>().velocity =( Random.insideUnitCircle*30.0f);
            Destroy(a, 0.5f+Random.Range(0, 1.0f));
        }
    }
}
