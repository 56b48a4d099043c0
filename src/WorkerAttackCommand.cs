/*
 * A worker command that strikes: the worker's attack animation calls GiveDamage at the moment the
 * blow lands.
 */
public interface WorkerAttackCommand
{
    void GiveDamage();
}
