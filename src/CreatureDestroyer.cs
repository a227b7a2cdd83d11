/*
 * Plays a creature's defeat. On Start it spawns a floating score two units below the object, with
 * the points taken from the latest recorded defeat or 666 when there is none. A coroutine then
 * stacks explosions upward with sound, waits one second, reports the EXPLODE phase as finished to
 * the CameraController and destroys this object.
 */
using System;
using System.Collections;
using UnityEngine;
using Utils;

public class CreatureDestroyer : MonoBehaviour
{
    public AudioClip explosionSound;

    public GameObject explosion;

    public GameObject pointText;

    public int explosionCount;

    public float explosionDelay;

    public float explosionXDither;

    public float explosionYDither;

	// Use this for initialization
	void Start ()
    {
        GameObject text = Instantiate(pointText, GetPlacePosition(), Quaternion.identity);
        Progress.Defeat latest = Progress.LatestDefeat();
        int points = latest != null ? latest.Points : 666;
        text.GetComponent<FloatingPointDisplayer>().SetPoints(points);
        StartCoroutine(PlaceExplosions());
	}

    IEnumerator PlaceExplosions()
    {
        for (int i = 0; i < this.explosionCount; i++)
        {
            // Each explosion gets a random horizontal jitter within plus or minus explosionXDither
            // and climbs by i * explosionYDither; with a YDither of 0.5, the third explosion (i =
            // 2) sits 1 unit above the base.
            Vector3 offset = new Vector3(UnityEngine.Random.Range(-this.explosionXDither, this.explosionXDither),
                i * this.explosionYDither);
            GameObject explosion = Instantiate(this.explosion,
                this.GetPlacePosition() + offset,
                Quaternion.identity);
            this.GetComponent<AudioSource>().PlayOneShot(this.explosionSound);
            print("Placed an explosion");
            Destroy(explosion, 1);
            // There is no delay after the last explosion; the one-second wait below follows
            // instead, matching the one-second lifetime of each explosion.
            if (i < explosionCount - 1)
            {
                yield return new WaitForSeconds(this.explosionDelay);
            }
        }

        yield return new WaitForSeconds(1);

        Singleton<CameraController>.Instance.ReportPhaseCompleted(CameraController.Phase.EXPLODE);
        Destroy(this.gameObject);
    }

    private Vector3 GetPlacePosition()
    {
        return this.transform.position - new Vector3(0, 2, 0);
    }
}
