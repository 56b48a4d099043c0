/*
 * A callback type for BinahBoss code with no parameters or result.
 */
namespace BinahBoss
{
    public delegate void BinahVoidAction();
}
