// Tests for jobs 5..11, 18, 21, 25: floors, rooms, map, portal, escape, items, walk mode, reset
// and the exploration helpers, from DungeonScene and WalkDungeonScene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DungeonTests
{
    static GameObject[,] Rooms() { return Play.Field<GameObject[,]>(Play.Game, "InstantiatedRooms"); }

    static MapSegmentController[,] Segments() { return Play.Field<MapSegmentController[,]>(Play.Get<MapController>("Map"), "instantiatedMapSegments"); }

    static bool[] Doors(int x, int y) { return Rooms()[x, y].GetComponent<BlinkingRoomController>().Doors.Select(d => d.activeSelf).ToArray(); }

    static Transform Character { get { return Play.Obj("Character").transform; } }

    static int Score { get { return Play.Get<PerangkakScoreController>("Score").Score.Value; } }

    static Color Fader { get { return Play.Get<MeshRenderer>("Fader").material.color; } }

    static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual); }

    static void At(int x, int y) { Assert.Equal((x, y), (Play.Game.CurrentPlayerPosition.X, Play.Game.CurrentPlayerPosition.Y)); }


    [Fact]
    public void Job05_FloorFollowsItsRowWhileProgressRunsUpToTheStartButton()
    {
        Play.Start("DungeonScene", 2);
        Image fill = Play.Get<Image>("ProgressFill");
        GameObject start = Play.Obj("StartButton");
        var fills = new List<float>();
        do
        {
            Play.Do("wait 0.034");
            fills.Add(fill.fillAmount);
            Assert.True(start.activeSelf || fill.fillAmount < 1);
        }
        while (!start.activeSelf && fills.Count < 1500);
        Assert.Equal(0f, fills[0]);
        Assert.True(fills.Zip(fills.Skip(1), (a, b) => b >= a).All(up => up), string.Join(" ", fills));
        Assert.True(fills.Distinct().Count() > 30);
        Assert.Equal(1f, fills.Last());
        Assert.Equal("1", Play.Get<Text>("FloorNumber").text);

        GameController game = Play.Game;
        int w = game.MazeGen.Width, h = game.MazeGen.Height;
        Assert.True(w >= 3 && w <= 4 && h >= 3 && h <= 4);
        Assert.Equal((30f, 35f, 70f), (game.DropItemPercentage, game.EncounterTriggerPercentage, game.EncounterStartPercentage));
        Assert.Equal(new Vector2(2, 4), game.EncounterController.ActionDelays);
        Assert.Equal((w * h, w * h - 1), Play.Reach(game.MazeGen.Blocks));
        Assert.Equal(w * h, Engine.Objects.Count(o => o.name == "BlinkingRoomBlock(Clone)"));
        Assert.Equal(w * h, Engine.Objects.Count(o => o.name == "MapSegment(Clone)"));

        var p = game.PortalPosition;
        var s = game.CurrentPlayerPosition;
        Assert.True(p.X != s.X && p.Y != s.Y);
        GameObject portal = Assert.Single(Engine.Objects, o => o.name == "Portal" && o.activeSelf);
        var room = Rooms()[p.X, p.Y].GetComponent<BlinkingRoomController>();
        Assert.True(room.BlockModel.Walls[Array.IndexOf(room.Portals, portal)]);

        var cells = game.TriggerItems.Select(t => (t.name, x: (int)Math.Round(-t.transform.position.x / 10), y: (int)Math.Round(t.transform.position.z / 10))).ToList();
        Assert.Equal(cells.Count, cells.Select(c => (c.x, c.y)).Distinct().Count());
        Assert.DoesNotContain(cells, c => (c.x, c.y) == (s.X, s.Y) || (c.name == "EncounterTrigger(Clone)" && (c.x, c.y) == (p.X, p.Y)));
    }

    [Fact]
    public void Job06_StartButtonFadesAndPutsTheCharacterInTheStartRoom()
    {
        Play.Start("DungeonScene", 1);
        Play.Do("wait 6", "click StartButton", "wait 0.6");
        Assert.Equal((1f, 1f), (Fader.r, Fader.a));
        Near(new Vector3(60, 0, -60), Character.position);
        Play.Do("wait 1.5");
        Near(new Vector3(-10, 0, 0), Character.position);
        Assert.Equal(0f, Fader.a);
        At(1, 0);
        Assert.Equal(new[] { false, true, true, false }, Doors(1, 0));
        Play.Do("axis Vertical 1", "wait 0.5", "axis Vertical 0");
        Near(new Vector3(-10, 0, 0), Character.position);
    }

    [Fact]
    public void Job07_OpenDoorFadesMovesPlayerOneRoomAndScoresFirstVisitOnly()
    {
        Play.Start("DungeonScene", 1);
        Play.EnterMaze();
        GameObject[,] rooms = Rooms();
        MapSegmentController[,] map = Segments();
        Assert.Equal(5, Score);

        // The second door is ignored while the first room change runs.
        Play.Do("click East Door", "click South Door", "wait 0.55");
        Assert.Equal(1f, Fader.a);
        Near(new Vector3(-10, 0, 0), Character.position);
        Play.Do("wait 1");
        At(2, 0);
        Near(new Vector3(-17, 1, 0), Character.position);
        Assert.Equal(0f, Fader.a);
        Assert.Equal(new bool[4], Doors(1, 0));
        Assert.Equal(new[] { false, false, true, true }, Doors(2, 0));
        Assert.False(rooms[0, 2].activeSelf);
        Assert.True(rooms[0, 1].activeSelf);
        Assert.True(map[2, 0].IsVisited && map[2, 0].PlayerMarker.activeSelf && !map[1, 0].PlayerMarker.activeSelf);
        Assert.Equal(10, Score);

        Play.Do("click West Door", "wait 1.5");
        At(1, 0);
        Near(new Vector3(-13, 1, 0), Character.position);
        Assert.True(rooms[0, 2].activeSelf);
        Assert.Equal(10, Score);
    }

    [Fact]
    public void Job08_HoldingFire2ShowsVisitedRoomsAndMarker()
    {
        Play.Start("DungeonScene", 1);
        Play.EnterMaze();
        Play.Do("click East Door", "wait 1.5", "press Fire2", "wait 0.5");
        MapSegmentController[,] map = Segments();
        MazeBlock[,] blocks = Play.Game.MazeGen.Blocks;
        GameObject gui = Play.Obj("GUIHolder");
        Assert.True(gui.activeSelf);
        foreach (MazeBlock b in blocks)
        {
            MapSegmentController tile = map[b.X, b.Y];
            bool visited = b.Y == 0 && b.X > 0;
            Assert.True(tile.gameObject.activeSelf);
            Assert.Equal(visited, tile.VisitedBG.activeSelf);
            Assert.Equal(b.Walls.Select(w => w && visited), tile.Walls.Select(o => o.activeSelf));
            Assert.Equal(b.X == 2 && b.Y == 0, tile.PlayerMarker.activeSelf);
        }
        Play.Do("release Fire2", "wait 0.5");
        Assert.False(gui.activeSelf);
        Assert.DoesNotContain(map.Cast<MapSegmentController>(), t => t.gameObject.activeSelf);
    }

    [Fact]
    public void Job09_PortalInItsRoomStartsTheNextFloorWithFloorBonus()
    {
        Play.Start("DungeonScene", 1);
        Play.EnterMaze();
        var score = Play.Get<PerangkakScoreController>("Score");
        Play.Do("click Portal", "wait 2");
        Assert.Equal((0, 1), (Play.Game.CurrentFloor, score.Floor.Value));

        Play.WalkTo(2, 2);
        Assert.Equal(20, Score);
        GameObject[,] rooms = Rooms();
        MazeBlock[,] blocks = Play.Game.MazeGen.Blocks;
        Assert.Contains("teleport plays", Play.Do("click Portal"));
        Play.EnterMaze();
        Assert.Equal((1, 2), (Play.Game.CurrentFloor, score.Floor.Value));
        Assert.Equal("2", Play.Get<Text>("FloorNumber").text);
        Assert.NotSame(blocks, Play.Game.MazeGen.Blocks);
        Assert.True(rooms[0, 0] == null);
        var s = Play.Game.CurrentPlayerPosition;
        Near(Rooms()[s.X, s.Y].transform.position, Character.position);
        Assert.Equal(20 + 5 + 2, Score);
    }

    [Fact]
    public void Job10_EscapeLoadsMenuScene()
    {
        Play.Start("DungeonScene", 1);
        Assert.Contains("scene MenuScene", Play.Do("wait 1", "press Escape", "wait 0.1"));
        Assert.Equal("MenuScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Job11_GazedItemInCurrentRoomGrowsAndFire1HealsOnce()
    {
        Play.Start("DungeonScene", 1);
        Play.EnterMaze();
        Attribute health = Play.Get<Attribute>("Player");
        health.DecreaseValue(50);
        GameObject item = Play.Obj("ItemHP(Clone)");
        Transform cube = Play.Obj("Cube").transform;

        // From the next room the item is gazed at but does nothing.
        Play.Do("click East Door", "wait 1.5", "gaze ItemHP", "wait 0.1", "press Fire1", "wait 0.1", "release Fire1");
        Assert.True(item.GetComponent<VRStandardAssets.Utils.VRInteractiveItem>().IsOver);
        Assert.Equal((1f, 50f, true), (cube.localScale.x, health.Value.Value, item.activeSelf));

        Play.Do("gaze North Door", "click South Door", "wait 1.5", "gaze ItemHP", "wait 0.1");
        Near(new Vector3(2, 2, 2), cube.localScale);
        Play.Do("gaze North Door", "wait 0.1");
        Near(Vector3.one, cube.localScale);
        string printed = Play.Do("gaze ItemHP", "wait 0.1", "press Fire1", "wait 0.1", "release Fire1");
        Assert.Equal((65f, false), (health.Value.Value, item.activeSelf));
        Assert.Contains("item plays", printed);
    }

    [Fact]
    public void Job18_WalkModeRoomsFollowTheMazeAndAxesWalk()
    {
        Play.Start("WalkDungeonScene", 2);
        Play.Do("wait 8");
        MazeBlock[,] blocks = Play.Game.MazeGen.Blocks;
        var rooms = Engine.Objects.Where(o => o.name == "RoomBlock(Clone)").Select(o => o.GetComponent<RoomController>()).ToList();
        Assert.Equal(blocks.Length, rooms.Select(r => r.BlockModel).Distinct().Count());
        Assert.DoesNotContain(Engine.Objects, o => o.name == "BlinkingRoomBlock(Clone)");
        foreach (RoomController room in rooms)
        {
            MazeBlock b = room.BlockModel;
            Assert.Same(blocks[b.X, b.Y], b);
            Near(new Vector3(-10 * b.X, 0, 10 * b.Y), room.transform.position);
            Assert.Equal(b.Walls, room.Walls.Select(o => o.activeSelf));
        }

        Play.Do("click StartButton", "wait 2");
        Vector3 at = Character.position;
        Near(new Vector3(-10, 0, 0), at);
        Play.Do("axis Vertical 1", "wait 1", "axis Vertical 0");
        Near(at + new Vector3(0, 0, 3), Character.position);
        Play.Do("axis Horizontal -1", "wait 1", "axis Horizontal 0");
        Near(at + new Vector3(-3, 0, 3), Character.position);

        // On north into room (1, 1): its trigger starts a battle; winning ends it, and walking back in starts none.
        GameObject trigger = Play.Game.TriggerItems.First(t => t.name.StartsWith("EncounterTrigger") && Vector3.Distance(t.transform.position, new Vector3(-10, 0, 10)) < 1);
        Play.Do("axis Vertical 1", "wait 1.5", "axis Vertical 0", "wait 1");
        Assert.True(Play.Game.IsEncountering);
        Assert.False(trigger.activeSelf);
        Assert.Contains("[speaker] battle plays in a loop", Play.Printed);
        for (int i = 0; i < 30 && Play.Game.IsEncountering; i++)
        {
            GameObject monster = Engine.Objects.FirstOrDefault(o => o.GetComponent<MonsterController>() != null && o.activeInHierarchy);
            Play.Do(monster != null ? "gaze " + monster.name : "wait 0.1", "press Fire1", "wait 0.1", "release Fire1", "wait 0.9");
        }
        Assert.False(Play.Game.IsEncountering);
        Play.Do("axis Vertical -1", "wait 2", "axis Vertical 1", "wait 2", "axis Vertical 0", "wait 1");
        Assert.False(Play.Game.IsEncountering);
        Assert.DoesNotContain("Exception", Play.Printed);
    }

    [Fact]
    public void Job21_ResetGameRegeneratesTheRunFromFloor0()
    {
        Play.Start("DungeonScene", 1);
        Play.EnterMaze();
        Play.WalkTo(2, 2);
        Play.Do("click Portal");
        Play.EnterMaze();
        Assert.Equal(1, Play.Game.CurrentFloor);
        GameObject[,] rooms = Rooms();
        MazeBlock[,] blocks = Play.Game.MazeGen.Blocks;

        Play.Game.ResetGame();
        Play.Do("wait 1.2");
        Near(new Vector3(60, 0, -60), Character.position);
        Assert.False(Play.Game.CharacterReadyTransported);
        Play.EnterMaze();
        Assert.Equal(0, Play.Game.CurrentFloor);
        Assert.NotSame(blocks, Play.Game.MazeGen.Blocks);
        Assert.True(rooms[0, 0] == null);
        Assert.Single(Segments().Cast<MapSegmentController>(), t => t.IsVisited);
        var s = Play.Game.CurrentPlayerPosition;
        Near(Rooms()[s.X, s.Y].transform.position, Character.position);
    }

    [Fact]
    public void Job25_TreesFaceTheCameraAfterRoomChangesMarkerTurnsFaderFades()
    {
        Play.Start("DungeonScene", 1);
        Play.Do("wait 6", "click StartButton", "wait 0.3");
        Assert.InRange(Fader.a, 0.2f, 0.8f);
        Play.Do("wait 0.3");
        Assert.Equal(Color.white, Fader);
        Play.Do("wait 1.5");
        Assert.Equal(0f, Fader.a);

        Func<Transform, bool> facesHead = t =>
        {
            Vector3 to = Camera.main.transform.position - t.position;
            to.y = 0;
            return Vector3.Dot(t.forward, to.normalized) > 0.999f;
        };
        var trees = Engine.Objects.Where(o => o.name == "pohon(Clone)" && o.activeInHierarchy).Select(o => o.transform).ToList();
        Assert.NotEmpty(trees);
        Assert.All(trees, t => Assert.True(facesHead(t)));
        Transform tree = trees.OrderBy(t => (t.position - Character.position).magnitude).First();
        float yaw = tree.rotation.eulerAngles.y;

        Transform marker = Play.Obj("PortalMarker(Clone)").transform;
        var p = Play.Game.PortalPosition;
        Near(Rooms()[p.X, p.Y].transform.position, marker.position);
        float turn = marker.rotation.eulerAngles.y;
        Play.Do("wait 0.5");
        Assert.Equal(45f, (marker.rotation.eulerAngles.y - turn + 360) % 360, 1);

        Play.Do("click East Door", "wait 1.5");
        Assert.True(facesHead(tree));
        Assert.True(Math.Abs(tree.rotation.eulerAngles.y - yaw) > 5);
    }

    [Fact]
    public void GameDataRowStartsAtItsMinimumFloorAndSizesReachTheirMax()
    {
        Play.Start("DungeonScene", 1);
        var flow = Play.Get<GameFlowController>("GameController");
        foreach (var (floor, min, max, drop) in new[] { (1, 3, 4, 30f), (2, 4, 6, 25f), (4, 4, 6, 25f), (5, 6, 8, 20f), (99, 6, 8, 20f) })
        {
            var rows = Enumerable.Range(0, 80).Select(i => flow.ProcessGameData(floor)).ToList();
            Assert.All(rows, r => Assert.Equal(drop, r.DropItemPercentage));
            Assert.Equal(Enumerable.Range(min, max - min + 1), rows.Select(r => r.Width).Distinct().OrderBy(v => v));
            Assert.Equal(Enumerable.Range(min, max - min + 1), rows.Select(r => r.Height).Distinct().OrderBy(v => v));
        }
    }

    [Fact]
    public void MazeJoinsEveryCellUpToTheLargestFloor()
    {
        Play.Start("DungeonScene", 1);
        MazeGenerator maze = Play.Game.MazeGen;
        maze.Width = maze.Height = 8;
        for (int i = 0; i < 1000; i++)
        {
            maze.GenerateRooms();
            Assert.Equal((64, 63), Play.Reach(maze.Blocks));
        }
    }
}
