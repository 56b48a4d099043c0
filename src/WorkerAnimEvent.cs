/// <summary>
/// The numbers a worker's clips send with their animation events (WorkerUnit's event handler):
/// the moment a blow lands and the end of the clip.
/// </summary>
public enum WorkerAnimEvent
{
    ATTACK,
    FINISH
}
