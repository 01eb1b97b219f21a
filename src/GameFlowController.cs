/*
 * Turns the configured floor tiers into concrete maze parameters for one floor. The scan keeps the
 * last entry whose MininumFloorIndex is at most the floor and stops at the first larger one, so
 * entries must be in ascending order.
 */
using System;
using UnityEngine;

public class GameFlowController : MonoBehaviour
{
    [SerializeField]
    protected GameData[] _GameData;

    public GameDataProcessed ProcessGameData(int currentFloor)
    {
        GameData data = new GameData();
        foreach (GameData gameData in _GameData)
        {
            if (gameData.MininumFloorIndex <= currentFloor)
            {
                data = gameData;
            }
            else
            {
                break;
            }
        }

        // Raises a maximum that is below its minimum, so the random range is never inverted.
        if (data.MaxWidth < data.MinWidth)
        {
            data.MaxWidth = data.MinWidth;
        }
        if (data.MaxHeight < data.MinHeight)
        {
            data.MaxHeight = data.MinHeight;
        }

        return new GameDataProcessed()
        {
            Width = UnityEngine.Random.Range(data.MinWidth, data.MaxWidth + 1),
            Height = UnityEngine.Random.Range(data.MinHeight, data.MaxHeight + 1),
            DropItemPercentage = data.DropItemPercentage,
            EncounterTriggerPercentage = data.EncounterTriggerPercentage,
            EncounterStartPercentage = data.EncounterStartPercentage,
            ActionDelays = data.ActionDelays
        };
    }
}
