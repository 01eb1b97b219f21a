/*
 * Static flags shared across scripts; MoveToBlock does nothing while IS_CHANGING_ROOM is true.
 */
using UnityEngine;

public static class GameConstants
{
    public static bool IS_CHANGING_ROOM;
    public static int PLAYER_LAST_DIRECTION = 0;
}
