/*
 * Runs a level-select map: the arrow keys move a reticle among Targetable objects whose levels are
 * not beaten, and Space starts a chain of phases that ends by zooming in and loading the chosen
 * level's scene. After a win, the latest beaten creature stays on the map to sneeze and be blown
 * up before the zoom-in, and the end scene loads once every level is beaten. Sneeze, Leap and
 * Explode only start an effect; the chain moves past SNEEZE, LEAP and EXPLODE only when
 * ReportPhaseCompleted is called with that phase. Zooms are coroutines guarded by animating, and
 * after zoom-in the camera stays pinned to the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Utils;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;

public class CameraController : Singleton<CameraController> {

    /// <summary>
    /// Seconds per zoom, also handed to the UI fades so that fade and zoom end together.
    /// </summary>
    private float animationDuration = 0.8f;
    public GameObject explosionPrefab;
    public Reticle reticle;
    public Camera worldCamera;
    public AnimationCurve zoomCurve;
    public Transform spawnLocation;

    /// <summary>
    /// Taken from the camera in Start; both zoom animations lerp between this wide view and the
    /// close-up.
    /// </summary>
    private float zoomOutSize;
    private Vector3 zoomOutPosition;

    private Targetable target;
    private CreatureInfo targetInfo;
    private float targetZoomLevel;

    /// <summary>
    /// True while a zoom coroutine runs; ZoomIn and ZoomOut return early meanwhile, so two zooms
    /// never overlap.
    /// </summary>
    private bool animating;
    /// <summary>
    /// Set when zoom-in finishes and cleared when zoom-out starts; while true, Update pins the
    /// camera to the target each frame.
    /// </summary>
    private bool lockedInClose = false;

    /// <summary>
    /// Filled once in Start, in the order FindGameObjectsWithTag returns, which sets the cycling
    /// order of NextTarget and PreviousTarget.
    /// </summary>
    private List<Targetable> targetables;


    private void Start()
    {
        // Reads the wide view before any zoom moves the camera, because zoom-out returns to it.
        zoomOutSize = worldCamera.orthographicSize;
        zoomOutPosition = worldCamera.transform.position;
        targetables = new List<Targetable>(GameObject.FindGameObjectsWithTag("Targetable").Select((i) => i.GetComponent<Targetable>()));
        // Removes beaten creatures except the latest, which has to survive to sneeze and explode.
        CleanDefeatedCreatures();

        // With nothing left to pick, the reticle is removed and Explode runs at once for the
        // latest beaten creature.
        if (FixTarget() && !AllDefeated()) {
            SelectTargetable(target);
        } else
        {
            // pointless to have reticle.
            Destroy(reticle.gameObject);
            Explode();
        }

        // Coming back from a won level, the map starts at the close-up size and pulls back to the
        // wide view.
        if (GetPreviouslyVisitedTargetable() != null)
        {
            ZoomOut();
        }
        
    }

    /// <summary>
    /// Order after a win: CONFIRM, SNEEZE, LEAP, EXPLODE; on a first visit only CONFIRM and LEAP
    /// come before the zoom-in.
    /// </summary>
    public enum Phase {
        CONFIRM,
        SNEEZE,
        LEAP,
        EXPLODE
    }

    /// <summary>
    /// Each completed phase starts the next: CONFIRM goes to Sneeze or Leap, SNEEZE to Leap, LEAP
    /// to Explode or ZoomIn, EXPLODE removes the creature, then loads the end scene or zooms in.
    /// </summary>
    public void ReportPhaseCompleted(Phase which)
    {
        bool hadPrevious = GetPreviouslyVisitedTargetable() != null;
        switch (which) {
            case Phase.CONFIRM:
                if(hadPrevious) {
                    Sneeze();
                } else
                {
                    Leap();
                }
                break;
            case Phase.SNEEZE:
                Leap();
                break;
            case Phase.LEAP:
                if(hadPrevious)
                {
                    Explode();
                } else
                {
                    ZoomIn();
                }
                break;
            case Phase.EXPLODE:

                var prev = GetPreviouslyVisitedTargetable();
                if(prev != null)
                {
                    // Once Unity has destroyed the object, its null check treats the reference as
                    // null, so later confirms skip the sneeze and the explosion.
                    ReplaceWithDefeated(prev);
                }

                if (AllDefeated())
                {
                    SceneManager.LoadScene("end");
                } else
                {
                    ZoomIn();
                }
                break;
        }
    }

    private void CleanDefeatedCreatures()
    {
        var previous = GetPreviouslyVisitedTargetable();
        foreach (var t in targetables)
        {
            if(Progress.IsDefeated(t.levelName) && t.levelName != previous.levelName)
            {
                ReplaceWithDefeated(t);
            }
        }
    }

    private void ConfirmTarget()
    {
        ReportPhaseCompleted(Phase.CONFIRM);
    }

    private void ReplaceWithDefeated(Targetable t)
    {
        Destroy(t.gameObject);
    }

    /// <summary>
    /// Starts the previous creature's sneeze; when there is none it reports SNEEZE itself, so the
    /// chain still moves on.
    /// </summary>
    private void Sneeze()
    {
        var prev = GetPreviouslyVisitedTargetable();
        if (prev != null)
        {
            prev.DoSneeze();
        } else
        {
            ReportPhaseCompleted(Phase.SNEEZE);
        }
    }

    /// <summary>
    /// Passes true when the previous creature's x is smaller than the target's, and also true when
    /// there is no previous creature.
    /// </summary>
    private void Leap()
    {
        var prev = GetPreviouslyVisitedTargetable();
        if(prev == null) {
            Singleton<UIController>.Instance.PlayLeap(true);
            // this likely occurs at start
        } else
        {
            bool towardsLeft = prev.transform.position.x < target.transform.position.x;
            Singleton<UIController>.Instance.PlayLeap(towardsLeft);
        }
    }

    /// <summary>
    /// Spawns the explosion at the previous creature's targetTransform; without one it reports
    /// EXPLODE at once, so the chain still reaches the end check.
    /// </summary>
    private void Explode()
    {
        var prev = GetPreviouslyVisitedTargetable();
        if(prev == null)
        {
            print("THIS SHOULD NOT HAPPEN");
            ReportPhaseCompleted(Phase.EXPLODE);
            return;
        }
        Instantiate(explosionPrefab, prev.targetTransform.position, Quaternion.identity);
    }

    private void Update()
    {
        if(FakeInput.GetKeyUp(KeyCode.Space))
        {
            ConfirmTarget();
        }

        if (FakeInput.GetKeyUp(KeyCode.RightArrow))
        {
            NextTarget();
        }
        if (FakeInput.GetKeyUp(KeyCode.LeftArrow))
        {
            PreviousTarget();
        }

        // Keeps the close-up centred on the target from the end of zoom-in until the scene change.
        if (lockedInClose)
        {
            SetWorldCameraPosition(GetTargetPosition());
        }
           
    }

    /// <summary>
    /// An empty list counts as all beaten.
    /// </summary>
    private bool AllDefeated()
    {
        foreach(Targetable t in targetables)
        {
            if(! Progress.IsDefeated(t.levelName))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Picking by GameObject requires a Targetable component on it, and a target whose level is
    /// beaten is ignored.
    /// </summary>
    public void SelectTarget(GameObject target)
    {
        var targetable = target.GetComponent<Targetable>();
        if (!IsValidTarget(targetable))
        {
            return;
        }

        SelectTargetable(targetable);
    }

    private void SelectTargetable(Targetable targetable)
    {
        print("Selected target " + targetable.levelName);
        target = targetable;
        reticle.TravelToTarget(targetable);
    }


    /// <summary>
    /// Walks forward from the current target, wrapping to 0, and picks the first unbeaten one; with
    /// 4 targetables and the current at 3 it checks 0, 1, 2, then 3.
    /// </summary>
    public void NextTarget()
    {
        if (!FixTarget())
        {
            return;
        }

        int startIdx = targetables.IndexOf(target);
        for (int i = 0; i < targetables.Count; i++ ) // loop around
        {
            startIdx++;
            if (startIdx >= targetables.Count)
            {
                startIdx = 0;
            }
            var item = targetables[startIdx];
            if (IsValidTarget(item)) {
                SelectTargetable(item);
                break;
            }
        }
    }

    /// <summary>
    /// Null when Progress reports no latest defeat or when no targetable has that level name.
    /// </summary>
    private Targetable GetPreviouslyVisitedTargetable()
    {
        var latestDefeat = Progress.LatestDefeat();
        if (latestDefeat == null) { return null;  }
        string name = latestDefeat.Name;
        foreach(Targetable targetable in targetables)
        {
            if(name == targetable.levelName)
            {
                return targetable;
            }
        }

        return null;
    }

    private Targetable TargetableFromName(string name)
    {
        foreach (Targetable t in targetables)
        {
            if (t.levelName == name)
                return t;
        }

        return null;
    }

    /// <summary>
    /// Walks backward from the index before the current target, wrapping to the last; with 4 and
    /// the current at 0 it checks 3, 2, 1, 0.
    /// </summary>
    public void PreviousTarget()
    {
        if (!FixTarget())
        {
            return;
        }

        int startIdx = targetables.IndexOf(target) - 1;
        for (int i = 0; i < targetables.Count; i++)
        {
            if (startIdx < 0)
            {
                startIdx = targetables.Count - 1;
            }
            var item = targetables[startIdx];
            if (IsValidTarget(item))
            {
                SelectTargetable(item);
                break;
            }
            startIdx--;
        }
    }

    /// <summary>
    /// Picks the first unbeaten targetable when none is set; returns false only if no target is
    /// set, some level is unbeaten and none is valid.
    /// </summary>
    private bool FixTarget()
    {
        if (target == null && !AllDefeated())
        {
            foreach (Targetable targetable in targetables)
            {
                if (IsValidTarget(targetable))
                {
                    target = targetable;
                    return true;
                }
            }

            return false;
        }
        return true;
    }

    private bool IsValidTarget(Targetable targetable)
    {
        return !Progress.IsDefeated(targetable.levelName);
    }

    /// <summary>
    /// Needs a chosen target; the UI fades out over the same duration, and StartLevel loads the
    /// target's scene after the animation.
    /// </summary>
    public void ZoomIn()
    {
        if (animating)
        {
            return;
        }

        if (target == null)
        {
            Debug.LogError("No target, nothin to zoom to!");
            return;
        }

        Singleton<UIController>.Instance.FadeOut(animationDuration);

        StartCoroutine(AnimateZoomIn());
    }

    public void ZoomOut()
    {
        if (animating)
        {
            return;
        }
        Singleton<UIController>.Instance.FadeIn(animationDuration);
        StartCoroutine(AnimateZoomOut());
    }

    /// <summary>
    /// Reads the target position each frame, so the zoom follows a moving target; the loop stops
    /// just before the curve reaches 1, and the lock then pins the camera to the target.
    /// </summary>
    private IEnumerator AnimateZoomIn()
    {
        animating = true;

        float animatedFor = 0f;
        var targetSize = GetCloseUpSize();

        while(animatedFor < animationDuration)
        {
            var percentage = animatedFor / animationDuration;
            var position = Vector2.Lerp(zoomOutPosition, GetTargetPosition(), zoomCurve.Evaluate(percentage));
            var size = Mathf.Lerp(zoomOutSize, targetSize, zoomCurve.Evaluate(percentage));

            SetWorldCameraPosition(position);
            SetWorldCameraSize(size);

            animatedFor += Time.deltaTime;
            // Waits for the end of the frame, so the loop runs once per frame and adds that
            // frame's deltaTime.
            yield return new WaitForEndOfFrame();
        }

        animating = false;

        LockWorldCameraToTarget();
        StartLevel();
    }

    private IEnumerator AnimateZoomOut()
    {
        // Unlocks first so that Update stops pulling the camera back to the target during the
        // zoom-out.
        UnlockWorldCameraFromTarget();

        animating = true;

        float animatedFor = 0f;
        var startSize = GetCloseUpSize();

        while (animatedFor < animationDuration)
        {
            var percentage = animatedFor / animationDuration;
            var position = Vector2.Lerp(GetTargetPosition(), zoomOutPosition, zoomCurve.Evaluate(percentage));
            var size = Mathf.Lerp(startSize, zoomOutSize, zoomCurve.Evaluate(percentage));

            SetWorldCameraPosition(position);
            SetWorldCameraSize(size);

            animatedFor += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        animating = false;
    }

    private void SetWorldCameraPosition(Vector2 position)
    {
        // z is always -10, whatever the 2D position passed in.
        worldCamera.transform.position = new Vector3(position.x, position.y, -10f);
    }

    private void SetWorldCameraSize(float size)
    {
        worldCamera.orthographicSize = size;
    }

    private void StartLevel()
    {
        SceneManager.LoadScene(target.levelName);
    }

    private void LockWorldCameraToTarget()
    {
        lockedInClose = true;
    }

    private void UnlockWorldCameraFromTarget()
    {
        lockedInClose = false;
    }

    private Vector2 GetTargetPosition()
    {
        if (target == null)
        {
            return Vector2.zero;
        }
        return target.targetTransform.position;
    }

    /// <summary>
    /// Orthographic size of the close-up; both zoom directions use this single value.
    /// </summary>
    private float GetCloseUpSize()
    {
        return 0.2f;
    }

    private void CleanTarget()
    {
        target = null;
        targetInfo = null;
    }
}
