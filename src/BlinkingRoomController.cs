/*
 * Drives one maze room's visuals from its MazeBlock and turns player actions in the room into
 * events. Each frame, Update copies the block's wall flags onto the Walls, WalkPaths and Doors
 * objects. MoveToBlock raises a ChangeRoomEvent for a neighbouring cell unless a room change is
 * already underway. NextFloor raises a ChangeFloorEvent only when the player stands in this room.
 * The object arrays are matched to the block's walls by index, so they share its direction order.
 */
using UnityEngine;

public class BlinkingRoomController : MonoBehaviour
{
    // ------------------------------------------------------------------------------------
    // Variables - exposed in Unity editor
    // ------------------------------------------------------------------------------------

    public GameObject[] Walls;
    public GameObject[] Doors;
    public GameObject[] WalkPaths;
    public GameObject[] TargetPositions;
    public GameObject[] Portals;
    public GameObject[] Trees;

    public MazeBlock BlockModel;

    public bool DoorActive;

	// ------------------------------------------------------------------------------------
    // Event Functions
    // ------------------------------------------------------------------------------------

    private void Start()
    {
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// The loop runs over BlockModel.Walls, so Walls, WalkPaths and Doors need at least that many
    /// entries. A closed side shows its wall. An open side shows its walk path and, only while
    /// DoorActive is set, its door.
    /// </summary>
    private void Update()
    {
        if (BlockModel != null)
        {
            for (int i = 0; i < BlockModel.Walls.Length; i++)
            {
                Walls[i].SetActive(BlockModel.Walls[i]);
                WalkPaths[i].SetActive(!BlockModel.Walls[i]);

				if(this.DoorActive)
				{
                    Doors[i].SetActive(!BlockModel.Walls[i]);
				}
				else
				{
					Doors[i].SetActive(false);
				}
            }
        }
    }
    
    public void HideTrees()
    {
        for (int i = 0; i < Trees.Length; i++)
        {
            Trees[i].SetActive(false);
        }
    }

    public void ShowTrees()
    {
        for (int i = 0; i < Trees.Length; i++)
        {
            Trees[i].SetActive(true);
        }
    }
    
    public void HidePortals()
    {
        for (int i = 0; i < Portals.Length; i++)
        {
            Portals[i].SetActive(false);
        }
    }

    /// <summary>
    /// Direction follows the wall index order: 0 north (Y-1), 1 east, 2 south, 3 west. For example,
    /// a block at (3,5) with direction 1 requests (4,5). Any other value does nothing.
    /// </summary>
    public void MoveToBlock(int direction)
    {
        if (!GameConstants.IS_CHANGING_ROOM)
        {
            // northern block
            if (direction == 0)
            {
                EventManager.Instance.TriggerEvent(new ChangeRoomEvent(BlockModel.X, BlockModel.Y - 1, 0));
            }
			// eastern block
			else if (direction == 1)
            {
                EventManager.Instance.TriggerEvent(new ChangeRoomEvent(BlockModel.X + 1, BlockModel.Y, 1));
            }
			// southern block
			else if (direction == 2)
            {
                EventManager.Instance.TriggerEvent(new ChangeRoomEvent(BlockModel.X, BlockModel.Y + 1, 2));
            }
			// western block
			else if (direction == 3)
            {
                EventManager.Instance.TriggerEvent(new ChangeRoomEvent(BlockModel.X - 1, BlockModel.Y, 3));
            }
        }
    }

    public void NextFloor()
    {
        GameController.MazeCoord playerCoord = Blackboard.Instance.MazeGameController.CurrentPlayerPosition;

        if (playerCoord.X == BlockModel.X
            && playerCoord.Y == BlockModel.Y)
        {
            for (int i = 0; i < Portals.Length; i++)
            {
                Portals[i].SetActive(false);
            }
            EventManager.Instance.TriggerEvent(new ChangeFloorEvent());
        }
    }
}
