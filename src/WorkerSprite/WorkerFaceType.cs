/*
 * The face a worker shows: its usual one, or the face of panic.
 */
namespace WorkerSprite
{
    public enum WorkerFaceType
    {
        DEFAULT,
        PANIC
    }
}
