/*
 * A two-valued state for BinahBoss code: STOP (0) or MOVE (1).
 */
namespace BinahBoss
{
    public enum BinahMoveState
    {
        STOP,
        MOVE
    }
}
