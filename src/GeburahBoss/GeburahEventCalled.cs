/*
 * Handler for numbered animator events; the core passes each event's index on unchanged.
 */
namespace GeburahBoss
{
    public delegate void GeburahEventCalled(int index);
}
