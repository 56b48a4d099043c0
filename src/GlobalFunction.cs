/*
 * The 2D prototype's state shared between its scene scripts: whether the light at home is on, the
 * day the player is on, and whether the day's work is finished.
 */
public class GlobalFunction
{
    public static bool HomeLight = true;

    public static int currentDay;

    public static bool finishWork;
}
