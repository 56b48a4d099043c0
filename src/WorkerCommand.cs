/*
 * A command run by a worker's WorkerCommandQueue: the queue calls OnInit with the worker when the
 * command is queued, OnStart when it comes to the head, Execute each fixed step until it calls
 * Finish, then OnStop and OnDestroy (see UnitCommand).
 */
public class WorkerCommand : UnitCommand
{
}
