/*
 * A callback type that takes one integer index and returns nothing.
 */
namespace BinahBoss
{
    public delegate void BinahIntegerAction(int index);
}
