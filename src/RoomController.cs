/*
 * Each frame, turns each wall object on or off to match the same index in BlockModel.Walls. Walls
 * must have at least as many entries as that array.
 */
using UnityEngine;

public class RoomController : MonoBehaviour
{
	public GameObject[] Walls;
	public MazeBlock BlockModel;

	void Start()
	{
	}

	void Update()
	{
		if (BlockModel != null)
		{
			for (int i = 0; i < BlockModel.Walls.Length; i++)
			{
				Walls[i].SetActive(BlockModel.Walls[i]);
			}
		}

	}
}
