/*
 * Base for standing-item commands. Its factory methods build a MoveItemCommand toward a map node
 * or a movable node, optionally with a callback that runs when the move completes.
 */
using UnityEngine;

public class StandingCommand : UnitCommand
{
    public delegate void OnCommandEnd();

    private OnCommandEnd endCmd = null;
    public StandingCommand()
    {

    }

    public static MoveItemCommand MoveCommand(MovableObjectNode movable)
    {
        MoveItemCommand result = new MoveItemCommand(movable);
        return result;
    }
    public static MoveItemCommand MoveCommand(MapNode mapNode)
    {
        MoveItemCommand result = new MoveItemCommand(mapNode);
        return result;
    }

    public static MoveItemCommand MoveCommand(MovableObjectNode movable, OnCommandEnd end)
    {
        MoveItemCommand result = new MoveItemCommand(movable);
        // The callback is attached to the built command and fires from Finish.
        result.endCmd = end;
        return result;
    }
    public static MoveItemCommand MoveCommand(MapNode mapNode, OnCommandEnd end)
    {
        MoveItemCommand result = new MoveItemCommand(mapNode);
        result.endCmd = end;
        return result;
    }

    public virtual void Finish()
    {
        base.Finish();
        isFinished = true;
        // The callback is cleared after one call, so a repeated Finish does not run it twice.
        if (endCmd != null)
        {
            endCmd.Invoke();
            endCmd = null;
        }
    }

    public virtual void SetEndCommand(OnCommandEnd cmd)
    {
        this.endCmd = cmd;
    }
}
