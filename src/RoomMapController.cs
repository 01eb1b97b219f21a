/*
 * The map tile version of RoomController. Once BlockModel and its Walls array exist, each wall
 * object's active state follows the flag at the same index every frame.
 */
using UnityEngine;

public class RoomMapController : MonoBehaviour
{
	public GameObject[] Walls;
	public MazeBlock BlockModel;

	void Start()
	{
	}

	void Update()
	{
		if (BlockModel != null && BlockModel.Walls != null)
		{
			for (int i = 0; i < BlockModel.Walls.Length; i++)
			{
				if (BlockModel.Walls[i])
				{
					Walls[i].SetActive(true);
				}
				else
				{
					Walls[i].SetActive(false);
				}
			}
		}

	}
}
