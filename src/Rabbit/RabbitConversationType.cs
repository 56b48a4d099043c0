namespace Rabbit
{
    /// <summary>
    /// The kinds of line a squad member says; RabbitConversationText.keyCount follows this order.
    /// </summary>
    public enum RabbitConversationType
    {
        START,
        ENCOUNTER_AGENT,
        ENCOUNTER_OFFICER,
        ENCOUNTER_CREATURE_TETH,
        ENCOUNTER_CREATURE_HE,
        ENCOUNTER_CREATURE_WAW,
        ENCOUNTER_CREATURE_ALEPH,
        PANIC,
        SECTORCLEAR,
        STEALTH
    }
}
