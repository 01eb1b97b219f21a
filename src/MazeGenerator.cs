/*
 * Generates a Width by Height maze as a grid of MazeBlocks. GenerateRooms fills Blocks with fully
 * walled cells and starts a randomised depth-first crawl from a random cell. The crawl opens the
 * wall between each cell and the unvisited neighbour it moves to. Setting DoGenerate in the
 * inspector runs one generation on the next Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class MazeGenerator : MonoBehaviour
{
    // ------------------------------------------------------------------------------------
    // Variables - exposed in Unity editor
    // ------------------------------------------------------------------------------------

    public MazeBlock[,] Blocks;
    public bool DoGenerate;
    public int Width = 10;
    public int Height = 10;

    // ------------------------------------------------------------------------------------
    // Variables - private / protected
    // ------------------------------------------------------------------------------------

    int[,] directionArr = new int[,] {
                                                        { 0, -1 },
                                                        { 1, 0 },
                                                        { 0, 1 },
                                                        { -1, 0 }
                                                    };

    // ------------------------------------------------------------------------------------
    // Event Functions
    // ------------------------------------------------------------------------------------

    private void Start()
    {

    }

    private void Update()
    {
        if (DoGenerate)
        {
            // The flag is cleared first so that generation runs once per setting.
            DoGenerate = false;
            GenerateRooms();
        }
    }

    // ------------------------------------------------------------------------------------
    // Functions
    // ------------------------------------------------------------------------------------

    public void GenerateRooms()
    {
        this.Blocks = new MazeBlock[Width, Height];

        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                this.Blocks[x, y] = new MazeBlock(x, y);
            }
        }

        // Random.Range with int bounds excludes the upper bound, so any cell can be the start.
        DFSCrawl(
            this.Blocks[Random.Range(0, Width), Random.Range(0, Height)]);
    }
    // ------------------------------------------------------------------------------------
    private void DFSCrawl(MazeBlock currentBlock)
    {
        // Every wall this opens leads to a cell not yet visited, so the passages form a tree: one
        // route between any two cells and no loops. Recursion goes one level per cell on the
        // current path, up to Width*Height deep.
        int currentX = currentBlock.X;
        int currentY = currentBlock.Y;

        currentBlock.Visited = true;

        List<MazeBlock> neighbors = new List<MazeBlock>();

        // Only the four orthogonal neighbours are considered, in directionArr order, where north
        // is Y-1.
        for (int i = 0; i < this.directionArr.GetLength(0); i++)
        {
            int neighborX = currentX + directionArr[i, 0];
            int neighborY = currentY + directionArr[i, 1];

            if (neighborX >= 0 && neighborX < this.Blocks.GetLength(0)
                && neighborY >= 0 && neighborY < this.Blocks.GetLength(1))
            {
                MazeBlock neighbor = this.Blocks[neighborX, neighborY];
                if (!neighbor.Visited)
                {
                    neighbors.Add(neighbor);
                }
            }
        }

        if (neighbors.Count > 0)
        {
            int nextNeighborIndex = Random.Range(0, neighbors.Count);
            MazeBlock nextNeighbor = neighbors[nextNeighborIndex];

            // A neighbor collected earlier may have been visited by a deeper recursion since; such a
            // pick is passed over for a collected neighbor still unvisited, so no cell is left out.
            while (nextNeighbor != null && !nextNeighbor.Visited)
            {
                // The offset selects the shared wall, which is opened on both sides. From (2,2) to
                // (3,2), dX is 1, clearing this block's Walls[1] and the neighbour's Walls[3].
                int dX = nextNeighbor.X - currentX;
                int dY = nextNeighbor.Y - currentY;
                if (dX == 0 && dY == -1)
                {
                    currentBlock.Walls[0] = false;
                    nextNeighbor.Walls[2] = false;
                }
                else if (dX == 1 && dY == 0)
                {
                    currentBlock.Walls[1] = false;
                    nextNeighbor.Walls[3] = false;
                }
                else if (dX == 0 && dY == 1)
                {
                    currentBlock.Walls[2] = false;
                    nextNeighbor.Walls[0] = false;
                }
                else if (dX == -1 && dY == 0)
                {
                    currentBlock.Walls[3] = false;
                    nextNeighbor.Walls[1] = false;
                }

                // The neighbour is marked visited inside this call, which can also reach other
                // cells still in this list.
                DFSCrawl(nextNeighbor);
                // The list is not changed during the recursion, so nextNeighborIndex still points
                // at the neighbour just visited.
                neighbors.RemoveAt(nextNeighborIndex);

                if (neighbors.Count > 0)
                {
                    nextNeighborIndex = Random.Range(0, neighbors.Count);
                    nextNeighbor = neighbors[nextNeighborIndex];
                }
                else
                {
                    nextNeighbor = null;
                }

                if (nextNeighbor != null && nextNeighbor.Visited)
                {
                    // FindIndex returns -1 when every remaining neighbour has been visited, which
                    // ends the loop.
                    nextNeighborIndex = neighbors.FindIndex(n => !n.Visited);
                    nextNeighbor = nextNeighborIndex < 0 ? null : neighbors[nextNeighborIndex];
                }
            }
        }
    }
}
