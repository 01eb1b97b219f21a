/*
 * One cell of the minimap, drawn from its MazeBlock. Until Show marks it visited, Update keeps its
 * walls and visited background off every frame. Afterwards, the walls follow the block's wall
 * flags and the background is on. MapController toggles and turns the player marker separately,
 * and while the object is enabled the visited background pulses every half second.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System.Collections;

public class MapSegmentController : MonoBehaviour
{
    // ------------------------------------------------------------------------------------
    // Variables - exposed in Unity editor
    // ------------------------------------------------------------------------------------

    public GameObject[] Walls;
    public MazeBlock BlockModel;
    public GameObject PlayerMarker;
    public GameObject VisitedBG;

    // ------------------------------------------------------------------------------------
    // Variables - private / protected
    // ------------------------------------------------------------------------------------

    // Properties
    public bool IsVisited
    {
        get;
        private set;
    }

    // ------------------------------------------------------------------------------------
    // Event Functions
    // ------------------------------------------------------------------------------------

    private void Start()
    {
    }

    private void Update()
    {
        // Because this runs every frame, it overrides whatever Hide or other code set on the
        // walls; IsVisited alone decides what is shown.
        if (this.BlockModel != null)
        {
            for (int i = 0; i < BlockModel.Walls.Length; i++)
            {
                if (this.IsVisited)
                {
                    if (BlockModel.Walls[i])
                    {
                        Walls[i].SetActive(true);
                    }
                    else
                    {
                        Walls[i].SetActive(false);
                    }
                    VisitedBG.SetActive(true);
                }
                else
                {
                    Walls[i].SetActive(false);
                    VisitedBG.SetActive(false);
                }
            }
        }
    }

    public void Hide()
    {
        for (int i = 0; i < BlockModel.Walls.Length; i++)
        {
            Walls[i].SetActive(false);
        }
    }

    public void Show()
    {
        // IsVisited only goes from false to true; nothing here clears it.
        if (!this.IsVisited)
        {
            this.IsVisited = true;
        }
    }

    public void ShowPlayer()
    {
        PlayerMarker.SetActive(true);
    }

    public void HidePlayer()
    {
        PlayerMarker.SetActive(false);
    }

    public void SetPlayerDegree(float degree)
    {
        this.PlayerMarker.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, degree));
    }

    public void OnEnable()
    {
        // Unity stops a behaviour's coroutines when its object is deactivated, so each enable
        // leaves one pulse loop running.
        StartCoroutine(IEThrobbingVisited());
    }

    private IEnumerator IEThrobbingVisited()
    {
        while (true)
        {
            Sequence seq = DOTween.Sequence();
            // Each pulse punches the scale by 0.3 for 0.1 seconds, then snaps it back to 1.
            seq.Append(this.VisitedBG.transform.DOPunchScale(new Vector3(0.3f, 0.3f), 0.1f, 1, 0.3f));
            seq.Append(this.VisitedBG.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.0f));
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void OnDisable()
    {
    }
}
