/*
 * Builds the in-world minimap as a grid of segment objects, one per maze block, and keeps it in
 * step with the player. CreateMap must run first: it fixes Width and Height and fills the segment
 * grid that the other methods index. VisitMap moves the player marker, awards VisitScore the first
 * time a cell is entered and reveals that cell. ShowMap and HideMap toggle the map, playing a wave
 * animation that spreads outward from the player's cell through a breadth-first search. Show and
 * hide animations are tracked in two coroutine fields, and starting one stops both.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;

public class MapController : MonoBehaviour
{
    // ------------------------------------------------------------------------------------
    // Variables - exposed in Unity editor
    // ------------------------------------------------------------------------------------

    [Header("Setup")]
    public Canvas MapCanvas;
    public Canvas GUICanvas;
    public RectTransform MapHolder;
    public RectTransform GUIHolder;
    public Transform Head;
    public Transform MapPosition;

    [Header("Scoring")]
    public int VisitScore = 5;

    // ------------------------------------------------------------------------------------
    // Variables - private / protected
    // ------------------------------------------------------------------------------------

    // instantiated Map Segments
    private MapSegmentController[,] instantiatedMapSegments;

    private int Height;
    private int Width;

    /// <summary>
    /// Both start at (-1,-1), outside the grid, so the first VisitMap has no previous marker to
    /// hide. ShowMap reads CurrentPos, so VisitMap must have placed the player first.
    /// </summary>
    private GameController.MazeCoord PreviousPos = new GameController.MazeCoord(-1, -1);
    private GameController.MazeCoord CurrentPos = new GameController.MazeCoord(-1, -1);

    /// <summary>
    /// Per-search marks for SetActiveBFS. A cell is marked when it is queued, not when it is
    /// processed.
    /// </summary>
    private bool[,] _IsMapVisited;

    private Coroutine ShowMapRoutine;
    private Coroutine HideMapRoutine;

    private bool isShown = false;

    // ------------------------------------------------------------------------------------
    // Event Functions
    // ------------------------------------------------------------------------------------

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void CreateMap(ref MazeBlock[,] blocks, int width, int height)
    {
        Height = height;
        Width = width;

        this.instantiatedMapSegments = new MapSegmentController[width, height];

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // Each cell gets its own copy of the MapSegment prefab from Resources, left
                // inactive until a show animation turns it on.
                GameObject MapSegmentObject = Instantiate(Resources.Load("MapSegment") as GameObject);
                MapSegmentObject.SetActive(false);
                MapSegmentObject.transform.SetParent(MapHolder.transform);

                RectTransform MapSegmentRect = MapSegmentObject.GetComponent<RectTransform>();
                MapSegmentRect.localScale = MapHolder.localScale;
                MapSegmentRect.localPosition = MapHolder.localPosition;
                MapSegmentRect.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0.0f));
                // Cells are laid out left to right by x and downward by y, matching north being
                // Y-1. With a 20x20 segment, cell (2,3) lands at (40,-60).
                MapSegmentRect.anchoredPosition = new Vector3(x * MapSegmentRect.sizeDelta.x, -y * MapSegmentRect.sizeDelta.y, 0.0f);

                MapSegmentController MapSegmentCtrl = MapSegmentObject.GetComponent<MapSegmentController>();
                MapSegmentCtrl.BlockModel = blocks[x, y];
                // Walls and the player marker start hidden, and the segment stays unvisited until
                // VisitMap calls Show.
                MapSegmentCtrl.Hide();
                MapSegmentCtrl.HidePlayer();

                this.instantiatedMapSegments[x, y] = MapSegmentCtrl;
            }
        }
    }

    public void DestroyMap()
    {
        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                if (this.instantiatedMapSegments[x, y] != null)
                {
                    Destroy(this.instantiatedMapSegments[x, y].gameObject);
                }
            }
        }
    }

    public void VisitMap(int x, int y)
    {
        PreviousPos.X = this.CurrentPos.X;
        PreviousPos.Y = this.CurrentPos.Y;

        if (PreviousPos.X >= 0
            && PreviousPos.X < Width
            && PreviousPos.Y >= 0
            && PreviousPos.Y < Height)
        {
            // Only the previous cell's marker is cleared here, so after each call just the current
            // segment shows the player.
            this.instantiatedMapSegments[PreviousPos.X, PreviousPos.Y].HidePlayer();
        }

        this.CurrentPos.X = x;
        this.CurrentPos.Y = y;
        if (this.CurrentPos.X >= 0
            && this.CurrentPos.X < Width
            && this.CurrentPos.Y >= 0
            && this.CurrentPos.Y < Height)
        {
            this.instantiatedMapSegments[CurrentPos.X, CurrentPos.Y].ShowPlayer();
        }

        // The score check must come before Show, which sets IsVisited, so revisiting a cell adds
        // nothing. The score is queued rather than triggered.
        if (!this.instantiatedMapSegments[x, y].IsVisited)
        {
            EventManager.Instance.QueueEvent(new ScoreAddEvent(VisitScore));
        }
        this.instantiatedMapSegments[x, y].Show();
    }

    public void ShowMap()
    {
        // Only the first call after the map was hidden repositions the map and starts the show
        // animation, so repeated calls don't restart it.
        if (!isShown)
        {
            this.GUIHolder.gameObject.SetActive(true);
            if (this.instantiatedMapSegments != null)
            {
                this.isShown = true;
                this.transform.position = this.MapPosition.position;

                if (this.instantiatedMapSegments[CurrentPos.X, CurrentPos.Y] != null)
                {
                    this.StopAnimateHideMap();
                    this.StartAnimateShowMap();
                    // The marker angle is 180 minus the head's yaw: a yaw of 90 gives 90, and a
                    // yaw of 0 gives 180.
                    this.instantiatedMapSegments[CurrentPos.X, CurrentPos.Y].SetPlayerDegree(360.0f - Head.transform.rotation.eulerAngles.y - 180.0f);
                }
            }
        }

        // This part runs on every call, keeping both canvases turned toward the head.
        if (this.instantiatedMapSegments != null
            && this.instantiatedMapSegments[CurrentPos.X, CurrentPos.Y] != null)
        {
            MapCanvas.transform.LookAt(Head.transform.position);
            GUICanvas.transform.LookAt(Head.transform.position);
        }
    }

    public void HideMap()
    {
        // The hide animation plays only if the map was shown, but the flag and the GUI holder are
        // reset on every call.
        if (isShown)
        {
            this.StopAnimateShowMap();
            this.StartAnimateHideMap();
        }
        this.isShown = false;
        this.GUIHolder.gameObject.SetActive(false);

    }

    private bool isNeighborValid(int x, int y)
    {
        if (x >= 0
            && x < Width
            && y >= 0
            && y < Height
            && !_IsMapVisited[x, y])
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Groups cells into waves by breadth-first search over all eight neighbours, then switches
    /// each wave on or off with a short punch-scale tween. Wave 0 is the start cell. On a full
    /// grid, wave k holds the cells k steps away, counting a diagonal step as one; from (0,0), wave
    /// 1 is (1,0), (1,1) and (0,1).
    /// </summary>
    private IEnumerator SetActiveBFS(int startX, int startY, bool setActive)
    {
        this._IsMapVisited = new bool[Width, Height];
        for (int i = 0; i < Width; i++)
        {
            for (int j = 0; j < Height; j++)
            {
                this._IsMapVisited[i, j] = false;
            }
        }


        List<List<GameController.MazeCoord>> waveList = new List<List<GameController.MazeCoord>>();
        waveList.Add(new List<GameController.MazeCoord> {
                                                                                    new GameController.MazeCoord(startX, startY),
        });

        Queue<GameController.MazeCoord> MapQueue = new Queue<GameController.MazeCoord>();

        if (startX >= 0
            && startX < Width
            && startY >= 0
            && startY < Height
            && !_IsMapVisited[startX, startY])
        {
            MapQueue.Enqueue(new GameController.MazeCoord(startX, startY));
            _IsMapVisited[startX, startY] = true;
        }

        bool hasNeighbour = true;
        int currentX = startX, currentY = startY;
        // Each pass drains the queue, which holds exactly the previous wave, and collects its
        // unmarked neighbours as the next wave. The pass that finds none ends the loop, after
        // adding an empty wave.
        while (hasNeighbour)
        {
            hasNeighbour = false;

            List<GameController.MazeCoord> neighbors = new List<GameController.MazeCoord>();

            while (MapQueue.Count > 0)
            {
                GameController.MazeCoord coord = MapQueue.Dequeue();

                currentX = coord.X;
                currentY = coord.Y;

                List<GameController.MazeCoord> nextNeighbors = new List<GameController.MazeCoord>
                {
                    new GameController.MazeCoord(currentX, currentY - 1),
                    new GameController.MazeCoord(currentX + 1, currentY - 1),
                    new GameController.MazeCoord(currentX + 1, currentY),
                    new GameController.MazeCoord(currentX + 1, currentY + 1),
                    new GameController.MazeCoord(currentX, currentY + 1),
                    new GameController.MazeCoord(currentX - 1, currentY + 1),
                    new GameController.MazeCoord(currentX - 1, currentY),
                    new GameController.MazeCoord(currentX - 1, currentY - 1)
                };

                for (int itNeighbors = 0; itNeighbors < nextNeighbors.Count; itNeighbors++)
                {
                    if (isNeighborValid(nextNeighbors[itNeighbors].X, nextNeighbors[itNeighbors].Y))
                    {
                        hasNeighbour = true;
                        neighbors.Add(new GameController.MazeCoord(nextNeighbors[itNeighbors].X, nextNeighbors[itNeighbors].Y));
                        // Marking on discovery keeps a cell that borders several cells of the same
                        // wave from entering it twice.
                        this._IsMapVisited[nextNeighbors[itNeighbors].X, nextNeighbors[itNeighbors].Y] = true;
                    }
                }
            }

            waveList.Add(neighbors);
            for (int i = 0; i < neighbors.Count; i++)
            {
                MapQueue.Enqueue(neighbors[i]);
            }
        }

        for (int i = 0; i < waveList.Count; i++)
        {
            List<GameController.MazeCoord> wave = waveList[i];
            for (int j = 0; j < wave.Count; j++)
            {
                this.instantiatedMapSegments[wave[j].X, wave[j].Y].gameObject.SetActive(setActive);

                Sequence seq = DOTween.Sequence();
                seq.Append(this.instantiatedMapSegments[wave[j].X, wave[j].Y].transform.DOPunchScale(new Vector3(1.0f, 1.0f), 0.1f, 1, 0.3f));
                // The zero-length DOScale appended after the punch returns the segment to scale 1
                // when the punch ends.
                seq.Append(this.instantiatedMapSegments[wave[j].X, wave[j].Y].transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.0f));
            }
            // The pause after wave i is 0.1^(i+1) seconds: 0.1 after the start cell, 0.01 after
            // wave 1 and 0.001 after wave 2, so the spread speeds up as it moves out.
            yield return new WaitForSeconds(Mathf.Pow(0.1f, i + 1));
        }

        yield return null;
    }

    private IEnumerator IEAnimateShowMap()
    {
        yield return StartCoroutine(SetActiveBFS(CurrentPos.X, CurrentPos.Y, true));
    }

    private IEnumerator IEAnimateHideMap()
    {
        yield return StartCoroutine(SetActiveBFS(CurrentPos.X, CurrentPos.Y, false));
    }

    /// <summary>
    /// Both routines are stopped before a new one starts, so a show and a hide never animate the
    /// segments at once.
    /// </summary>
    private void StartAnimateShowMap()
    {
        this.StopAnimateHideMap();
        this.StopAnimateShowMap();

        this.ShowMapRoutine = StartCoroutine(IEAnimateShowMap());
    }

    private void StopAnimateShowMap()
    {
        if (this.ShowMapRoutine != null)
            StopCoroutine(this.ShowMapRoutine);
    }

    private void StartAnimateHideMap()
    {
        this.StopAnimateShowMap();
        this.StopAnimateHideMap();

        this.HideMapRoutine = StartCoroutine(IEAnimateHideMap());
    }

    private void StopAnimateHideMap()
    {
        if (this.HideMapRoutine != null)
            StopCoroutine(this.HideMapRoutine);
    }
}
