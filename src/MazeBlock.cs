/*
 * A maze cell with its grid position, a Visited mark used during generation, and four wall flags
 * indexed 0 north, 1 east, 2 south, 3 west.
 */
using UnityEngine;

[System.Serializable]
public class MazeBlock
{
    // ------------------------------------------------------------------------------------
    // Variables - exposed in Unity editor
    // ------------------------------------------------------------------------------------

    public bool Visited;
    public bool[] Walls;
    public int X;
    public int Y;

    // ------------------------------------------------------------------------------------
    // Ctors
    // ------------------------------------------------------------------------------------

    public MazeBlock(int x, int y)
    {
        this.X = x;
        this.Y = y;

        // Every wall starts closed, and the generator opens them.
        Walls = new bool[4];
        for (int i = 0; i < Walls.Length; i++)
        {
            Walls[i] = true;
        }
    }
}
