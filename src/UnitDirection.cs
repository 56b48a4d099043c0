/*
 * Which way a unit faces or moves: LEFT or RIGHT along a passage, ELEVATOR while riding one, OTHER
 * when neither applies.
 */
public enum UnitDirection
{
    LEFT,
    RIGHT,
    ELEVATOR,
    OTHER
}
