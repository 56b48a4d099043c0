/*
 * What views ask of a department apart from its rooms and staff: the level of its ability, which
 * grows with the department's research (Yesod's ability, for one, opens the agents' full panels).
 * Sefira is the department model that answers it.
 */
public abstract class SefiraBase
{
    /// <summary>
    /// The number of the department's researches done; 0 while none is.
    /// </summary>
    public abstract int GetCurrentAbilityLevel();
}
