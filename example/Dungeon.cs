// The example's dungeon, battle test and monster test scenes and the prefabs they load.
using System.Collections.Generic;
using System.Linq;
using Elbenix;
using MazeGame;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public static partial class Scenes
{
    public const float RoomSize = 10f;
    static readonly string[] DirectionNames = { "North", "East", "South", "West" };
    // Directions 0 to 3 (maze y - 1, x + 1, y + 1, x - 1) in world space: rooms stand at (-x * 10, 0, y * 10).
    static readonly Vector3[] DirectionVectors = { new Vector3(0, 0, -1), new Vector3(-1, 0, 0), new Vector3(0, 0, 1), new Vector3(1, 0, 0) };

    static void RegisterPrefabs()
    {
        Engine.RegisterPrefab("BlinkingRoomBlock", BlinkingRoomBlock);
        Engine.RegisterPrefab("RoomBlock", RoomBlock);
        Engine.RegisterPrefab("MapSegment", MapSegment);
        Engine.RegisterPrefab("PortalMarker", () => Add<ObjectRotator>(Obj("PortalMarker"), "Speed", new Vector3(0, 90, 0)).gameObject);
        Engine.RegisterPrefab("EncounterTrigger", () =>
        {
            GameObject go = Obj("EncounterTrigger");
            Add<BoxCollider>(go, "isTrigger", true, "size", new Vector3(RoomSize, 4, RoomSize), "center", new Vector3(0, 2, 0));
            go.AddComponent<EncounterTrigger>();
            return go;
        });
        Engine.RegisterPrefab("ItemHP", () =>
        {
            GameObject go = Obj("ItemHP");
            Add<BoxCollider>(go, "center", new Vector3(0, 0.5f, 0));
            Add<ItemTrigger>(go, "VRInteractive", go.AddComponent<VRInteractiveItem>(), "Cube", Obj("Cube", go, new Vector3(0, 0.5f, 0)));
            return go;
        });
        Engine.RegisterPrefab("pohon", () => Obj("pohon").AddComponent<LookAtCamera>().gameObject);
        foreach (string particle in new[] { "Slash", "SlashBig", "EnemyDead" })
        {
            Engine.RegisterPrefab(particle, () => Obj(particle).AddComponent<EmptyParticleClip>().gameObject);
        }
        Engine.RegisterPrefab("HitMonster", () => Monster("HitMonster", MonsterController.AttackType.HIT));
        Engine.RegisterPrefab("Medusa", () => Monster("Medusa", MonsterController.AttackType.MEDUSA));
    }

    static GameObject[] Four(string name, GameObject parent, float distance, bool active = true)
    {
        return Enumerable.Range(0, 4).Select(i => Obj(DirectionNames[i] + " " + name, parent, DirectionVectors[i] * distance + new Vector3(0, 1, 0), active)).ToArray();
    }

    static GameObject Trees(GameObject room)
    {
        GameObject trees = Obj("Trees", room);
        Add<EntityRandomizer>(trees, "Prefab", Resources.Load("pohon") as GameObject, "Percentage", 50f, "Positions",
            new[] { new Vector3(3, 0, 3), new Vector3(-3, 0, 3), new Vector3(3, 0, -3), new Vector3(-3, 0, -3) }
                .Select((p, i) => Obj("TreeSpot" + i, trees, p).transform).ToArray());
        return trees;
    }

    static GameObject BlinkingRoomBlock()
    {
        GameObject room = Obj("BlinkingRoomBlock");
        var brc = room.AddComponent<BlinkingRoomController>();
        brc.Walls = Four("Wall", room, 5);
        brc.WalkPaths = Four("WalkPath", room, 5);
        brc.TargetPositions = Four("Target", room, 3);
        brc.Doors = Enumerable.Range(0, 4).Select(i =>
        {
            int direction = i;
            return Button(DirectionNames[i] + " Door", room, () => brc.MoveToBlock(direction), DirectionVectors[i] * 4.5f + new Vector3(0, 1, 0), false).gameObject;
        }).ToArray();
        brc.Portals = Enumerable.Range(0, 4).Select(i => Button("Portal", room, brc.NextFloor, DirectionVectors[i] * 4.8f + new Vector3(0, 1, 0), false).gameObject).ToArray();
        brc.Trees = new[] { Trees(room) };
        return room;
    }

    static GameObject RoomBlock()
    {
        GameObject room = Obj("RoomBlock");
        room.AddComponent<RoomController>().Walls = Four("Wall", room, 5);
        room.AddComponent<BlinkingRoomController>().Trees = new[] { Trees(room) };
        return room;
    }

    static GameObject MapSegment()
    {
        GameObject segment = Obj("MapSegment");
        segment.AddComponent<RectTransform>().sizeDelta = new Vector2(50, 50);
        var msc = segment.AddComponent<MapSegmentController>();
        msc.Walls = Four("MapWall", segment, 0.5f);
        msc.PlayerMarker = Obj("PlayerMarker", segment);
        msc.VisitedBG = Obj("VisitedBG", segment);
        return segment;
    }

    static GameObject Monster(string name, MonsterController.AttackType type)
    {
        GameObject monster = Obj(name);
        var renderer = monster.AddComponent<SpriteRenderer>();
        Add<BoxCollider>(monster, "size", new Vector3(1, 2, 1), "center", new Vector3(0, 1, 0));
        Add<Attribute>(monster, "_ID", "Health", "_MaxValue", 30f);
        var animator = monster.AddComponent<Animator>();
        animator.States.Add(new AnimatorState
        {
            Name = "Attacking", Trigger = "Attacking", Length = 1.2f,
            Events = { new AnimationEvent { time = 0.9f, functionName = "MotionEvent", stringParameter = "Monster Attack" } },
        });
        var controller = Add<MonsterController>(monster, "MonsterAttackType", type, "ParticlePosition", Obj("ParticlePosition", monster, new Vector3(0, 1, 0)),
            "_ATK", 10f, "_DEF", 2f, "_Renderer", renderer, "_Animator", animator);
        monster.AddComponent<MonsterAnimationController>().MonsterCtrl = controller;
        Add<InsideCameraChecker>(monster, "_CameraID", "Player");
        if (type == MonsterController.AttackType.HIT)
        {
            Add<MotionMonsterAttack>(Obj("Attack", monster), "_ID", "Monster Attack");
        }
        else
        {
            Add<MotionMonsterAttackMedusa>(Obj("Attack", monster), "_ID", "Monster Attack", "_DamageModifer", 1.5f, "_StunDuration", 2f, "_SpriteRenderer", renderer);
        }
        return monster;
    }

    static AnimatorState SwordState(string name, string attack, float length)
    {
        var state = new AnimatorState { Name = name, Trigger = name, Length = length };
        if (attack != null) state.Events.Add(new AnimationEvent { time = length / 2, functionName = "AttackTrigger", stringParameter = attack });
        state.Behaviours.Add(ScriptableObject.CreateInstance<OnAnimationEnding>());
        return state;
    }

    // ------------------------------------------------------------------ shared scene pieces

    /// <summary>EventManager, AudioManager, ParticleManager and the Character: head, player, sword and fader.</summary>
    static PlayerController PlayerRig(Vector3 position, out Transform headTransform)
    {
        Obj("EventManager").AddComponent<EventManager>();
        Audio();
        Obj("ParticleManager").AddComponent<ParticleManager>();

        GameObject character = Obj("Character", null, position);
        character.tag = "Player";
        Add<BoxCollider>(character, "size", new Vector3(1, 2, 1), "center", new Vector3(0, 1, 0));
        character.AddComponent<MazeCharacterController>();

        GameObject head = Obj("Head", character, new Vector3(0, 1.6f, 0));
        headTransform = head.transform;
        head.tag = "MainCamera";
        head.AddComponent<Camera>();
        var raycaster = Add<VREyeRaycaster>(head, "m_Camera", head.transform);
        var checker = Add<CameraChecker>(head, "_CameraID", "Player", "_VREyeRaycaster", raycaster);

        GameObject sword = Obj("Sword", head, new Vector3(0.4f, -0.3f, 0.6f));
        sword.AddComponent<SpriteRenderer>();
        var swordAnimator = sword.AddComponent<Animator>();
        swordAnimator.States.Add(SwordState("Striking", "Strike", 0.5f));
        swordAnimator.States.Add(SwordState("Swinging", "Swing", 0.6f));
        swordAnimator.States.Add(SwordState("Blocking", null, 0.3f));
        var swordScript = sword.AddComponent<Sword>();

        GameObject fader = Obj("Fader", head, new Vector3(0, 0, 0.31f));
        Add<FaderScript>(fader, "_MeshRenderer", fader.AddComponent<MeshRenderer>());

        GameObject player = Obj("Player", character);
        Add<Attribute>(player, "_ID", "Health", "_MaxValue", 100f);
        Add<AttributeRegenerative>(player, "_ID", "Stamina", "_MaxValue", 100f, "_RegenPerSecond", 10f);
        return Add<PlayerController>(player, "AttackedParticlePosition", Obj("AttackedParticlePosition", head, new Vector3(0, 0, 1)),
            "_ATK", 10f, "_DEF", 2f, "_StrikeStaminaCost", 10f, "_SwingStaminaCost", 20f,
            "_StunColor", new Color(0.3f, 0.5f, 1f), "_StunStaminaRegenModifier", 0f, "_CameraChecker", checker, "_Sword", swordScript);
    }

    /// <summary>Health and stamina bars, the monster indicator and the attack message.</summary>
    static MonsterIndicator Hud(GameObject player, Transform head)
    {
        GameObject hud = Obj("HUD", head.gameObject, new Vector3(0, -0.5f, 1.5f));
        foreach (string id in new[] { "Health", "Stamina" })
        {
            GameObject bar = Obj(id + "Bar", hud);
            bar.AddComponent<RectTransform>();
            Add<AttributeUI>(bar, "_Owner", player, "_AttributeID", id,
                "ImagesIndicator", Enumerable.Range(0, 10).Select(i => Image(id + "Pip" + i, bar).gameObject).ToArray());
        }
        var indicator = Obj("MonsterIndicator", hud).AddComponent<MonsterIndicator>();
        indicator.MedusaIndicator = Image("MedusaIndicator", indicator.gameObject, false);
        indicator.HitIndicator = Image("HitIndicator", indicator.gameObject, false);

        GameObject message = Obj("AttackMessage");
        message.AddComponent<RectTransform>();
        message.AddComponent<CanvasGroup>().alpha = 0f;
        Add<AttackMessageUI>(message, "_HeadTransform", head, "_Panel", Image("MessagePanel", message), "_Text", Text("MessageText", message),
            "_Data", new[]
            {
                new AttackMessageUI.MessageData { ID = "MESSAGE_BLOCK", Message = "Block!", PanelColor = new Color(1, 0.3f, 0.3f, 0.8f) },
                new AttackMessageUI.MessageData { ID = "MESSAGE_EVADE", Message = "Look away!", PanelColor = new Color(0.3f, 0.5f, 1, 0.8f) },
            });
        Add<LookAtTarget>(message, "_Target", head, "_AlwaysLookUp", true);
        return indicator;
    }

    static void Blackboard(GameObject player, GameController game, MonsterIndicator indicator)
    {
        Add<Blackboard>(Obj("Blackboard"), "_Player", player, "_MazeGameController", game, "_MonsterIndicator", indicator);
    }

    // ------------------------------------------------------------------ scenes

    static void DungeonScene(GameController.MovementType movement)
    {
        var loadingPosition = new Vector3(60, 0, -60);
        Transform head;
        PlayerController player = PlayerRig(loadingPosition, out head);
        GameObject character = player.transform.parent.gameObject;
        MonsterIndicator indicator = Hud(player.gameObject, head);

        var gp = Add<GPManager>(Obj("GPManager"), "IsDebugMode", false);
        var score = Add<PerangkakScoreController>(Obj("Score"), "_GPManager", gp);

        GameObject mapObject = Obj("Map");
        var map = mapObject.AddComponent<MapController>();
        GameObject mapCanvas = Obj("MapCanvas", mapObject);
        GameObject guiCanvas = Obj("GUICanvas", mapObject);
        map.MapCanvas = mapCanvas.AddComponent<Canvas>();
        map.GUICanvas = guiCanvas.AddComponent<Canvas>();
        map.MapHolder = Obj("MapHolder", mapCanvas).AddComponent<RectTransform>();
        map.GUIHolder = Obj("GUIHolder", guiCanvas).AddComponent<RectTransform>();
        map.Head = head;
        map.MapPosition = Obj("MapPosition", head.gameObject, new Vector3(0, 0, 2)).transform;

        GameObject encounterObject = Obj("EncounterRoom");
        GameObject floor = Obj("EncounterFloor", encounterObject);
        var floorAnimator = floor.AddComponent<Animator>();
        floorAnimator.States.Add(new AnimatorState { Name = "EncounterFloorIdle", Length = float.MaxValue });
        floorAnimator.States.Add(new AnimatorState { Name = "EncounterFloorAnimations", Length = 0.75f });
        floorAnimator.States.Add(new AnimatorState { Name = "EncounterEndFloor", Length = 2f });
        GameObject roomTransform = Obj("EncounterPlacement", encounterObject, new Vector3(0, 1000, 0));
        string[] spots = { "Left", "Center", "Right" };
        Vector3[] spotPositions = { new Vector3(-2, 0, 4), new Vector3(0, 0, 4.5f), new Vector3(2, 0, 4) };
        Transform[] spotTransforms = spots.Select((s, i) => Obj(s, roomTransform, spotPositions[i]).transform).ToArray();
        var encounter = Add<EncounterRoomController>(encounterObject, "EncounterFloor", floorAnimator, "_RoomTransform", roomTransform.transform,
            "_RoomPositions", new[] { 180f, 270f, 0f, 90f }.Select((yaw, d) => new EncounterRoomController.RoomPosition { PlayerDirection = d, RoomRotation = new Vector3(0, yaw, 0) }).ToArray(),
            "_MonsterPositions", new[]
            {
                new EncounterRoomController.MonsterPositions { MonsterNumber = 1, Positions = new[] { spotTransforms[1] } },
                new EncounterRoomController.MonsterPositions { MonsterNumber = 2, Positions = new[] { spotTransforms[0], spotTransforms[2] } },
                new EncounterRoomController.MonsterPositions { MonsterNumber = 3, Positions = spotTransforms },
            },
            "_MonsterPrefabs", new[] { Resources.Load("HitMonster") as GameObject, Resources.Load("Medusa") as GameObject });

        GameObject gameObject = Obj("GameController");
        var mazeGen = gameObject.AddComponent<MazeGenerator>();
        var flow = Add<GameFlowController>(gameObject, "_GameData", new[]
        {
            new GameData { MininumFloorIndex = 0, MinWidth = 3, MaxWidth = 4, MinHeight = 3, MaxHeight = 4, DropItemPercentage = 30, EncounterTriggerPercentage = 35, EncounterStartPercentage = 70, ActionDelays = new Vector2(2, 4) },
            new GameData { MininumFloorIndex = 2, MinWidth = 4, MaxWidth = 6, MinHeight = 4, MaxHeight = 6, DropItemPercentage = 25, EncounterTriggerPercentage = 40, EncounterStartPercentage = 70, ActionDelays = new Vector2(1.5f, 3) },
            new GameData { MininumFloorIndex = 5, MinWidth = 6, MaxWidth = 8, MinHeight = 6, MaxHeight = 8, DropItemPercentage = 20, EncounterTriggerPercentage = 45, EncounterStartPercentage = 80, ActionDelays = new Vector2(1, 2.5f) },
        });
        GameObject loadingRoom = Obj("LoadingRoom", null, loadingPosition);
        GameObject deadRoom = Obj("DeadRoom", null, new Vector3(60, 0, -120));
        var game = Add<GameController>(gameObject, "Movement", movement, "MazeGen", mazeGen, "Character", character, "LoadingRoom", loadingRoom,
            "DeadRoom", deadRoom, "Map", map, "RoomWidth", RoomSize, "RoomHeight", RoomSize, "GameFlowController", flow, "EncounterController", encounter);
        Blackboard(player.gameObject, game, indicator);

        var loading = loadingRoom.AddComponent<LoadingRoomController>();
        GameObject bar = Obj("ProgressBar", loadingRoom, new Vector3(0, 2, 3));
        loading.ProgressBarImages = new[] { Add<ProgressBar>(bar, "_Image", Image("ProgressFill", bar)) };
        loading.StartButtons = new[] { Button("StartButton", loadingRoom, loading.StartGame, new Vector3(0, 1, 3)) };
        loading.FloorNumber = new[] { Text("FloorNumber", loadingRoom, "", new Vector3(0, 3, 3)) };
        loading.GameCtrl = game;
        loading.ScoreCtrl = score;

        var dead = deadRoom.AddComponent<DeadRoomController>();
        dead.GameCtrl = game;
        dead.GPManager = gp;
        dead.ScoreTexts = new[] { Text("ScoreText", deadRoom, "", new Vector3(0, 3, 3)) };
        dead.ScoreSubmissionTexts = new[] { Text("SubmissionText", deadRoom, "", new Vector3(0, 2, 3)) };
        Button("Retry", deadRoom, dead.Retry, new Vector3(-1, 1, 3));
        Button("Main Menu", deadRoom, dead.MainMenu, new Vector3(1, 1, 3));
    }

    /// <summary>The player faces three monsters standing 4 m ahead.</summary>
    static void BattleTestScene()
    {
        Transform head;
        PlayerController player = PlayerRig(Vector3.zero, out head);
        Set(player, "_BlockAttackInput", false);
        Blackboard(player.gameObject, null, Hud(player.gameObject, head));
        var fader = Add<ScreenFader>(Obj("ScreenFader"), "FadeImg", Image("FadeImage", null));
        fader.FadeImg.color = Color.black;
        var monsters = new[] { "HitMonster", "Medusa", "HitMonster" }.Select((prefab, i) =>
        {
            var monster = Object.Instantiate(Resources.Load(prefab) as GameObject);
            monster.name += " " + i;
            monster.transform.position = new Vector3(2 * i - 2, 0, 4);
            return monster.GetComponent<MonsterController>();
        }).ToArray();
        Add<BattleMonsterTest>(Obj("BattleMonsterTest"), "_Player", player, "_Monsters", monsters);
    }

    /// <summary>One hit monster in front of the player, attacking on its own.</summary>
    static void MonsterTestScene()
    {
        Transform head;
        PlayerController player = PlayerRig(Vector3.zero, out head);
        Blackboard(player.gameObject, null, Hud(player.gameObject, head));
        var monster = Object.Instantiate(Resources.Load("HitMonster") as GameObject);
        monster.transform.position = new Vector3(0, 0, 4);
        Add<MotionMonsterAttackTest>(Obj("MotionMonsterAttackTest"), "_MonsterController", monster.GetComponent<MonsterController>());
    }
}
