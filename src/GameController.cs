/*
 * Runs one play session. It builds a maze floor in a coroutine, creates a room object for each
 * maze cell, places a portal and random encounter and item triggers, and then moves the character
 * between rooms in response to events. Start begins generation and registers the event listeners.
 * GameGeneration spreads its work over many frames, reports progress in GenerationPercentage and
 * raises CharacterReadyTransported when done, after which SetCharacterAtGameStart puts the
 * character in the start room. Room, floor, encounter and loss events all share
 * CurrentPlayerPosition, InstantiatedRooms and _CurrentRoomController, so the room grid must exist
 * before any of them fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MazeGame;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Selects the room prefab (RoomBlock or BlinkingRoomBlock) and whether the character
	/// controller is allowed to move.
	/// </summary>
	public MovementType Movement;
	public MazeGenerator MazeGen;
	public GameObject Character;
	public GameObject LoadingRoom;
	public GameObject DeadRoom;
	public MapController Map;
	/// <summary>
	/// Encounter triggers and HP items spawned for the current floor; each regeneration destroys
	/// and clears them.
	/// </summary>
	public List<GameObject> TriggerItems = new List<GameObject>();
	/// <summary>
	/// These three are compared against Random.Range(0, 100), an integer from 0 to 99, so 20 passes
	/// for 20 of the 100 values. When a GameFlowController is set, each floor overwrites them.
	/// </summary>
	[Range(0, 100)]
	public float DropItemPercentage = 20;
	[Range(0, 100)]
	public float EncounterTriggerPercentage = 30;
	[Range(0, 100)]
	public float EncounterStartPercentage = 50;

	/// <summary>
	/// Floor index passed to GameFlowController. It is incremented on portal use and set to 0 by
	/// ResetGame.
	/// </summary>
	public int CurrentFloor;
	/// <summary>
	/// Grid cell of the player, with X in [0, Width) and Y in [0, Height). It indexes
	/// InstantiatedRooms directly.
	/// </summary>
	public MazeCoord CurrentPlayerPosition;
	/// <summary>
	/// World spacing of rooms. Cell (x, y) is placed at (-x * RoomWidth, _, y * RoomHeight), so
	/// with 10 and 10 the cell (2, 3) sits at world x -20, z 30.
	/// </summary>
	public float RoomWidth;
	public float RoomHeight;
	public MazeCoord PortalPosition;
	/// <summary>
	/// Height the character is set to when it enters a room through a door.
	/// </summary>
	public float CharacterYPosition = 1;
	/// <summary>
	/// Rooms farther than this Manhattan distance are deactivated. With 3, from (0,0) the cell
	/// (2,1) is shown (distance 3) but (2,2) is hidden (distance 4).
	/// </summary>
	public int MaxHiddenDistance = 3;
    public bool IsEncountering = false;

    public GameFlowController GameFlowController;
    public EncounterRoomController EncounterController;

    /// <summary>
    /// Indexed [x, y] with the current floor's Width by Height; null until the first generation
    /// builds it.
    /// </summary>
    private GameObject[,] InstantiatedRooms;
	/// <summary>
	/// Inside this class only the start cell is set to true; later moves record visits through
	/// Map.VisitMap.
	/// </summary>
	private bool[,] VisitedRooms;
	/// <summary>
	/// Set by SetCharacterAtGameStart and MovePlayer. The encounter handlers toggle its doors, so
	/// it must be set before an encounter starts.
	/// </summary>
	private BlinkingRoomController _CurrentRoomController;
	private GameObject _PortalMarker;

	/// <summary>
	/// Progress from 0 to 100 for the loading UI. It rises through the stage ranges 20–40, 50–70,
	/// 70–80, 80–90 and 90–100.
	/// </summary>
	public float GenerationPercentage;
	public bool CharacterReadyTransported = false;
	private bool _GameGenerating = false;
	/// <summary>
	/// Blocks a second SetCharacterAtGameStart while IETransported runs. IETransported clears it
	/// when it finishes.
	/// </summary>
	private bool _PressedLoadingPortal = false;

	private float BIRD_CHIRP_VOLUME = 0.12f;

	public enum MovementType
	{
		MOVING,
		BLINKING
	}

	[System.Serializable]
	public struct MazeCoord
	{
		public int X;
		public int Y;

		public MazeCoord(int x, int y)
		{
			X = x;
			Y = y;
		}
	}

	/// <summary>
	/// Creates the portal marker at most once. Start and every generation both call this, and the
	/// null check keeps them from creating two markers.
	/// </summary>
	private void Initialize()
	{
		if (_PortalMarker == null)
		{
			_PortalMarker = Instantiate(Resources.Load("PortalMarker") as GameObject);
		}
	}

	/// <summary>
	/// StartGame only runs the coroutine up to its first yield, so the listeners below are
	/// registered before any generation work touches the rooms.
	/// </summary>
	void Start()
	{
		// Game Generation
		StartGame();

		// Character
		if (Movement == MovementType.MOVING)
		{
			// In BLINKING mode the character controller is told not to move.
			Character.GetComponent<MazeCharacterController>().CanMove = true;
		}
		else
		{
			Character.GetComponent<MazeCharacterController>().CanMove = false;
		}

		// Event listeners
		EventManager.Instance.AddListener<ChangeRoomEvent>(OnChangeRoomEvent);
		EventManager.Instance.AddListener<ChangeFloorEvent>(OnChangeFloorEvent);
		EventManager.Instance.AddListener<EncounterTriggeredEvent>(OnEncounterTriggeredEvent);
		EventManager.Instance.AddListener<StartEncounterEvent>(OnStartEncounterEvent);
		EventManager.Instance.AddListener<EndEncounterEvent>(OnEndEncounterEvent);
		EventManager.Instance.AddListener<GameLoseEvent>(OnGameLoseEvent);

		Initialize();

		// Play background music
		AudioManager.Instance.Play("birdchirp", true, BIRD_CHIRP_VOLUME);
	}

	void Update()
	{
		// Escape returns to the menu scene at any time, even during generation.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			SceneManager.LoadScene("MenuScene");
		}

		// The map stays visible only while Fire2 is held. During an encounter it is hidden on
		// every frame.
		if (!IsEncountering)
		{
			if (Input.GetButton("Fire2"))
			{
				Map.ShowMap();
			}
			if (Input.GetButtonUp("Fire2"))
			{
				Map.HideMap();
			}
		}
		else
		{
			Map.HideMap();
		}
	}

	/// <summary>
	/// Start or restart the game without restarting the scene
	/// </summary>
	public void StartGame()
	{
		// Calls made while a generation runs are ignored; the flag is cleared only at the very end
		// of GameGeneration.
		if (!_GameGenerating)
		{
			_GameGenerating = true;
			AudioManager.Instance.Play("teleport", false, 0.3f, 0f);
			StartCoroutine(GameGeneration());
		}
	}

	/// <summary>
	/// Uses the same distance test as the last stage of GameGeneration. It is called after every
	/// room move.
	/// </summary>
	private void UpdateRoomVisibility()
	{
		for (int x = 0; x < MazeGen.Width; x++)
		{
			for (int y = 0; y < MazeGen.Height; y++)
			{
				GameObject roomObject = InstantiatedRooms[x, y];

				// Manhattan distance
				int dist = Mathf.Abs(CurrentPlayerPosition.X - x) + Mathf.Abs(CurrentPlayerPosition.Y - y);
				if (dist > MaxHiddenDistance)
				{
					roomObject.SetActive(false);
				}
				else
				{
					roomObject.SetActive(true);
					roomObject.GetComponent<BlinkingRoomController>().ShowTrees();
				}
			}
		}
	}

	/// <summary>
	/// Activates every non-empty slot without regard to distance.
	/// </summary>
	private void ShowAllRoom()
	{
		for (int x = 0; x < MazeGen.Width; x++)
		{
			for (int y = 0; y < MazeGen.Height; y++)
			{
				GameObject roomObject = InstantiatedRooms[x, y];
				if (roomObject != null)
				{
					roomObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// The stage order matters. Floor data must come before the arrays are sized. Old rooms are
	/// destroyed before InstantiatedRooms is replaced. Rooms exist before the portal search,
	/// because BLINKING mode reads them there. The portal is fixed before the triggers, because
	/// triggers avoid its cell.
	/// </summary>
	IEnumerator GameGeneration()
	{
		GenerationPercentage = 0;
		CharacterReadyTransported = false;

		// Waits until the character has faded into the loading room, so the rebuild happens out of
		// view.
		yield return StartCoroutine(IELoadingRoom(LoadingRoom.transform.position));
		yield return null;

		Initialize();

		// Generation flow controller, based on floor number
		if (GameFlowController != null)
		{
			// Without a GameFlowController, the inspector sizes and percentages are kept.
			GameDataProcessed data = GameFlowController.ProcessGameData(CurrentFloor);
			MazeGen.Width = data.Width;
			MazeGen.Height = data.Height;
			DropItemPercentage = data.DropItemPercentage;
			EncounterTriggerPercentage = data.EncounterTriggerPercentage;
			EncounterStartPercentage = data.EncounterStartPercentage;
			if (EncounterController != null)
			{
				EncounterController.ActionDelays = data.ActionDelays;
			}
		}

		// Delete instantiated rooms
		if (InstantiatedRooms != null)
		{
			// Uses the old array's own lengths, because MazeGen.Width and Height may already hold
			// the new floor's size. One room is destroyed per frame.
			for (int x = 0; x < InstantiatedRooms.GetLength(0); x++)
			{
				for (int y = 0; y < InstantiatedRooms.GetLength(1); y++)
				{
					if (InstantiatedRooms[x, y] != null)
					{
						Destroy(InstantiatedRooms[x, y]);
						yield return null;
					}
				}
			}
		}

		if (Map != null)
		{
			Map.DestroyMap();
		}

		// Room stuff re-init
		VisitedRooms = new bool[MazeGen.Width, MazeGen.Height];
		for (int x = 0; x < MazeGen.Width; x++)
		{
			for (int y = 0; y < MazeGen.Height; y++)
			{
				// Yields once per cell, so this loop alone takes Width × Height frames.
				yield return null;
				VisitedRooms[x, y] = false;
			}
		}

		// Generate rooms
		GenerationPercentage = 20;
		MazeGen.GenerateRooms();
		Map.CreateMap(ref MazeGen.Blocks, MazeGen.Width, MazeGen.Height);
		Map.HideMap();

		yield return null;

		// Current player position
		CurrentPlayerPosition = new MazeCoord(UnityEngine.Random.Range(0, MazeGen.Width), UnityEngine.Random.Range(0, MazeGen.Height));
		
		// Random.Range with ints excludes the upper bound, so the start cell chosen above is
		// always inside the grid. It is marked visited and revealed on the map.
		VisitedRooms[CurrentPlayerPosition.X, CurrentPlayerPosition.Y] = true;
		Map.VisitMap(CurrentPlayerPosition.X, CurrentPlayerPosition.Y);

		// Allocated only after the old rooms are gone, so the old references are not lost before
		// they are destroyed.
		InstantiatedRooms = new GameObject[MazeGen.Width, MazeGen.Height];

		// Instantiate rooms
		if (Movement == MovementType.MOVING)
		{
			for (int x = 0; x < MazeGen.Width; x++)
			{
				for (int y = 0; y < MazeGen.Height; y++)
				{
					yield return null;
					GameObject room = Instantiate(Resources.Load("RoomBlock") as GameObject);
					room.transform.position = new Vector3(-x * RoomWidth, 0, y * RoomHeight);

                    	RoomController rc = room.GetComponent<RoomController>();
					rc.BlockModel = MazeGen.Blocks[x, y];

                    	InstantiatedRooms[x, y] = room;
                }
            }
        }
		else if (Movement == MovementType.BLINKING)
		{
			for (int x = 0; x < MazeGen.Width; x++)
			{
				for (int y = 0; y < MazeGen.Height; y++)
				{
					// Trees and portals start hidden. Trees come back later for nearby rooms, and
					// one portal is enabled in the portal cell.
					GameObject room = Instantiate(Resources.Load("BlinkingRoomBlock") as GameObject);

					InstantiatedRooms[x, y] = room;

					BlinkingRoomController brc = room.GetComponent<BlinkingRoomController>();
					brc.HideTrees();
					brc.HidePortals();
					room.transform.position = new Vector3(-x * RoomWidth, room.transform.position.y, y * RoomHeight);

					// For Width 5, Height 4 and cell (2,3): (2*4+3)/20 = 0.55, times 20 gives 11,
					// so progress is 31. The last cell gives 39, not 40.
					GenerationPercentage = 20 + ((x * MazeGen.Height + y) / (float)(MazeGen.Width * MazeGen.Height)) * 20;
					yield return null;
                }
            }
        }

        // Calculate portal placement
		PortalPosition = new MazeCoord(UnityEngine.Random.Range(0, MazeGen.Width), UnityEngine.Random.Range(0, MazeGen.Height));
		// Tries up to 500 random cells. A cell is accepted if it differs from the start in both X
		// and Y and has at least one wall. If every try fails, an error is logged and
		// PortalPosition keeps its last random pick.
		bool portalValid = false;
		int errorFallbackCount = 500;
		int errorCount = 0;
		while (!portalValid && errorCount < errorFallbackCount)
		{
			// Yields on each attempt so a long search does not stall a single frame.
			yield return null;

            // Both coordinates must differ. With the start at (2,2), the cell (2,4) is rejected
            // and (3,4) is accepted if it has a wall.
            if (PortalPosition.X != CurrentPlayerPosition.X && PortalPosition.Y != CurrentPlayerPosition.Y)
            {
                List<int> wallPositions = new List<int>();
                bool[] walls = MazeGen.Blocks[PortalPosition.X, PortalPosition.Y].Walls;
                for (int i = 0; i < walls.Length; i++)
                {
                    if (walls[i])
                    {
                        wallPositions.Add(i);
                    }
                }

                if (wallPositions.Count > 0)
                {
                    // The chosen wall index also indexes Portals, so a room's Portals entries line
                    // up with its block's Walls.
                    int randomPosition = wallPositions[UnityEngine.Random.Range(0, wallPositions.Count)];

                    // Set portal position marker in the map
                    if (Movement == MovementType.BLINKING)
                    {
                        GameObject targetRoom = InstantiatedRooms[PortalPosition.X, PortalPosition.Y];
                        BlinkingRoomController brc = targetRoom.GetComponent<BlinkingRoomController>();
                        brc.Portals[randomPosition].SetActive(true);

                        _PortalMarker.transform.position = targetRoom.transform.position;
                    }

                    portalValid = true;
                }
            }

			if (!portalValid)
			{
				PortalPosition = new MazeCoord(UnityEngine.Random.Range(0, MazeGen.Width), UnityEngine.Random.Range(0, MazeGen.Height));
			}

			errorCount++;
		}
		GenerationPercentage = 50;

		if (!portalValid)
		{
			Debug.LogError("Portal not valid, eh?");
		}

		if (Movement == MovementType.BLINKING)
		{
			for (int x = 0; x < MazeGen.Width; x++)
			{
				for (int y = 0; y < MazeGen.Height; y++)
				{
					GameObject room = InstantiatedRooms[x, y];
					BlinkingRoomController rc = room.GetComponent<BlinkingRoomController>();

					// Setup room blocks
					rc.BlockModel = MazeGen.Blocks[x, y];

					// Only the start room has its doors active; MovePlayer hands the active doors
					// from room to room.
					if (x == CurrentPlayerPosition.X && y == CurrentPlayerPosition.Y)
					{
						rc.DoorActive = true;
					}
					else
					{
						rc.DoorActive = false;
					}

					// Maps cell progress onto the 50–70 range with the same index formula as
					// above.
					GenerationPercentage = 50 + ((x * MazeGen.Height + y) / (float)(MazeGen.Width * MazeGen.Height)) * 20;
					yield return null;
				}
			}
		}

		// Clean trigger items
		for (int i = 0; i < TriggerItems.Count; i++)
		{
			// Removes the previous floor's triggers. If the list is empty, progress jumps straight
			// to the next stage.
			Destroy(TriggerItems[i]);
			GenerationPercentage = 70 + ((i / (float)TriggerItems.Count) * 10);
			yield return null;
		}
		TriggerItems.Clear();

		// Setup trigger items
		for (int x = 0; x < MazeGen.Width; x++)
		{
			for (int y = 0; y < MazeGen.Height; y++)
			{
				GameObject room = InstantiatedRooms[x, y];

				// The start cell never gets a trigger, and the portal cell can get an item but
				// never an encounter. The item roll happens only when no encounter was added, so
				// at 30 and 20 an item appears in about 0.7 × 0.2 = 14% of ordinary cells.
				if ((x != CurrentPlayerPosition.X) || (y != CurrentPlayerPosition.Y))
				{
					bool encounterAdded = false;
					if ((x != PortalPosition.X) || (y != PortalPosition.Y))
					{
						if (UnityEngine.Random.Range(0, 100) < EncounterTriggerPercentage)
						{
							GameObject encounterTrigger = Instantiate(Resources.Load("EncounterTrigger") as GameObject);
							encounterTrigger.transform.position = room.transform.position;

							TriggerItems.Add(encounterTrigger);

							encounterAdded = true;
						}
					}

					if (!encounterAdded)
					{
						if (UnityEngine.Random.Range(0, 100) < DropItemPercentage)
						{
							GameObject item = Instantiate(Resources.Load("ItemHP") as GameObject);
							// The item keeps its grid cell.
							item.GetComponent<ItemTrigger>().Coord = new MazeCoord(x, y);
							item.transform.position = room.transform.position;

							TriggerItems.Add(item);
						}
					}
				}

				GenerationPercentage = 80 + ((x * MazeGen.Height + y) / (float)(MazeGen.Width * MazeGen.Height)) * 10;
				yield return null;
			}
		}

        // Applies the same distance test as UpdateRoomVisibility, one cell per frame, for progress
        // 90–100.
        for (int x = 0; x < MazeGen.Width; x++)
        {
            for (int y = 0; y < MazeGen.Height; y++)
            {
                GameObject room = InstantiatedRooms[x, y];

                int manhattanDistance = Mathf.Abs(CurrentPlayerPosition.X - x) + Mathf.Abs(CurrentPlayerPosition.Y - y);
                if (manhattanDistance > MaxHiddenDistance)
                {
                    room.SetActive(false);
                }
                else
                {
                    room.SetActive(true);
                    room.GetComponent<BlinkingRoomController>().ShowTrees();
                }

                GenerationPercentage = 90 + ((x * MazeGen.Height + y) / (float)(MazeGen.Width * MazeGen.Height)) * 10;
                yield return null;
            }
        }

        yield return null;
		GenerationPercentage = 100;
		// Readiness is published before _GameGenerating clears. Floor changes are accepted only
		// after the flag clears.
		CharacterReadyTransported = true;

		_GameGenerating = false;
	}

	/// <summary>
	/// Set character position at the game started position
	/// </summary>
	public void SetCharacterAtGameStart()
	{
		if (!_PressedLoadingPortal)
		{
			_PressedLoadingPortal = true;
			// Needs a finished generation, since it indexes InstantiatedRooms with the start cell.
			GameObject room = InstantiatedRooms[CurrentPlayerPosition.X, CurrentPlayerPosition.Y];
			_CurrentRoomController = room.GetComponent<BlinkingRoomController>();
			StartCoroutine(IETransported(room.transform.position));
		}
	}

	/// <summary>
	/// Fades to white, holds 0.8 s so the 0.5 s fade has finished, moves the character and
	/// refocuses the camera, then fades back. The closing event leaves a transparent black fader.
	/// </summary>
	IEnumerator IETransported(Vector3 targetCharacterPosition)
	{
		// A zero-duration event first sets transparent white, so the fade that follows starts from
		// white.
		EventManager.Instance.TriggerEvent(new FaderEvent(new Color(1, 1, 1, 0), 0));
		yield return null;

		EventManager.Instance.TriggerEvent(new FaderEvent(new Color(1, 1, 1, 1), 0.5f));
		yield return new WaitForSeconds(0.8f);

		Character.transform.position = targetCharacterPosition;
		EventManager.Instance.TriggerEvent(new LookAtCameraManualEvent());

		EventManager.Instance.TriggerEvent(new FaderEvent(new Color(1, 1, 1, 0), 0.5f));
		yield return new WaitForSeconds(0.55f);

		EventManager.Instance.TriggerEvent(new FaderEvent(new Color(0, 0, 0, 0), 0));

		_PressedLoadingPortal = false;
	}

	/// <summary>
	/// The same fade sequence as IETransported, but with a 1 s hold, no camera event and no guard
	/// flag.
	/// </summary>
	IEnumerator IELoadingRoom(Vector3 targetCharacterPosition)
	{
		EventManager.Instance.TriggerEvent(new FaderEvent(new Color(1, 1, 1, 0), 0));
		yield return null;

		EventManager.Instance.TriggerEvent(new FaderEvent(new Color(1, 1, 1, 1), 0.5f));
		yield return new WaitForSeconds(1f);

		Character.transform.position = targetCharacterPosition;

		EventManager.Instance.TriggerEvent(new FaderEvent(new Color(1, 1, 1, 0), 0.5f));
		yield return new WaitForSeconds(0.55f);

		EventManager.Instance.TriggerEvent(new FaderEvent(new Color(0, 0, 0, 0), 0));
	}

	#region Event Listeners

	private void OnChangeRoomEvent(ChangeRoomEvent eve)
	{
		// Nothing here blocks overlapping moves. GameConstants.IS_CHANGING_ROOM is the flag set
		// for the duration of a move.
		StartCoroutine(MovePlayer(eve.TargetX, eve.TargetY, eve.Direction));
	}
	IEnumerator MovePlayer(int targetX, int targetY, int direction)
	{
		GameConstants.IS_CHANGING_ROOM = true;
		GameConstants.PLAYER_LAST_DIRECTION = direction;

		EventManager.Instance.TriggerEvent(new FaderEvent(new Color(0, 0, 0, 1), 0.5f));
		yield return new WaitForSeconds(0.6f);
       
		if (Movement == MovementType.BLINKING)
		{
			// The old room's doors are switched off before the position changes, so only one room
			// has active doors.
			InstantiatedRooms[CurrentPlayerPosition.X, CurrentPlayerPosition.Y].GetComponent<BlinkingRoomController>().DoorActive = false;
		}

		CurrentPlayerPosition.X = targetX;
		CurrentPlayerPosition.Y = targetY;
		GameObject targetRoom = InstantiatedRooms[CurrentPlayerPosition.X, CurrentPlayerPosition.Y];

		// Update the room controller reference
		_CurrentRoomController = targetRoom.GetComponent<BlinkingRoomController>();

		// The character enters the new room at target point (direction + 2) mod 4, so leaving
		// through 0 lands at 2 and leaving through 3 lands at 1. Other values leave the character
		// where it is.
		if (direction == 0)
		{
            Character.transform.position = new Vector3(_CurrentRoomController.TargetPositions[2].transform.position.x, CharacterYPosition, _CurrentRoomController.TargetPositions[2].transform.position.z);
		}
		else if (direction == 1)
		{
            Character.transform.position = new Vector3(_CurrentRoomController.TargetPositions[3].transform.position.x, CharacterYPosition, _CurrentRoomController.TargetPositions[3].transform.position.z);
		}
		else if (direction == 2)
		{
            Character.transform.position = new Vector3(_CurrentRoomController.TargetPositions[0].transform.position.x, CharacterYPosition, _CurrentRoomController.TargetPositions[0].transform.position.z);
		}
		else if (direction == 3)
		{
            Character.transform.position = new Vector3(_CurrentRoomController.TargetPositions[1].transform.position.x, CharacterYPosition, _CurrentRoomController.TargetPositions[1].transform.position.z);
		}

		UpdateRoomVisibility();

		// Update map
		Map.VisitMap(CurrentPlayerPosition.X, CurrentPlayerPosition.Y);
		
		if (Movement == MovementType.BLINKING)
		{
			_CurrentRoomController.DoorActive = true;
		}

		EventManager.Instance.TriggerEvent(new LookAtCameraManualEvent());

		EventManager.Instance.TriggerEvent(new FaderEvent(new Color(0, 0, 0, 0), 0.5f));
		yield return new WaitForSeconds(0.6f);

		// Cleared only after the fade-in wait, so the whole transition counts as changing room.
		GameConstants.IS_CHANGING_ROOM = false;
	}

	/// <summary>
	/// Only acts while the player stands in the portal cell and no floor is generating. StartGame runs
	/// before the increment, but its coroutine reads CurrentFloor only after the loading fade, so the
	/// new value is seen.
	/// </summary>
	private void OnChangeFloorEvent(ChangeFloorEvent eve)
	{
		if (!_GameGenerating && CurrentPlayerPosition.X == PortalPosition.X && CurrentPlayerPosition.Y == PortalPosition.Y)
		{
			StartGame();
			CurrentFloor++;
		}

	}

	/// <summary>
	/// Restart the game and reset the floor count
	/// </summary>
	public void ResetGame()
	{
		// If a generation is already running, StartGame does nothing but the floor is still reset
		// to 0.
		StartGame();
		CurrentFloor = 0;
	}

    private void OnEncounterTriggeredEvent(EncounterTriggeredEvent eve)
    {
        // This is a second roll after the trigger fires. The trigger object is hidden only when an
        // encounter actually starts, so a failed roll leaves it in place.
        if (UnityEngine.Random.Range(0, 100) < EncounterStartPercentage)
        {
            EventManager.Instance.TriggerEvent(new StartEncounterEvent());

            eve.ItemObject.SetActive(false);
        }
    }

	/// <summary>
	/// Disabling the room's doors keeps the player from leaving mid-battle.
	/// </summary>
	private void OnStartEncounterEvent(StartEncounterEvent eve)
	{
		IsEncountering = true;
		
        _CurrentRoomController.DoorActive = false;

        AudioManager.Instance.Play("battle", true);
		// Background birdsong is lowered to 0.1 while the battle music plays.
		AudioManager.Instance.SetVolume("birdchirp", 0.1f);
	}

	private void OnEndEncounterEvent(EndEncounterEvent eve)
	{
		AudioManager.Instance.SetVolume("battle", 0, 0.36f);
		// Restores birdsong to its normal volume and reopens the current room's doors.
		AudioManager.Instance.SetVolume("birdchirp", BIRD_CHIRP_VOLUME);

		IsEncountering = false;

        _CurrentRoomController.DoorActive = true;
    }

    private void OnGameLoseEvent(GameLoseEvent eve)
	{
		// Reuses the white-fade transport to move the character into DeadRoom.
		AudioManager.Instance.Play("dead", false);
		StartCoroutine(IETransported(DeadRoom.transform.position));
	}

    #endregion
}
