/// <summary>
/// The look of a passage on the map: NONE, a short or long hallway, or a containment room.
/// </summary>
public enum SpaceObjectType
{
    NONE,
    HUBSHORT,
    HUBLONG,
    ISOLATE
}
