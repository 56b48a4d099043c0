/*
 * The view of a creature made by another creature (ChildCreatureModel). It has no room. It stands
 * still until its maker has placed it and set init; from then on it follows the child like any
 * creature view.
 */
public class ChildCreatureUnit : CreatureUnit
{
    public bool init;

    public ChildCreatureModel Model
    {
        get { return model as ChildCreatureModel; }
    }

    protected override void Update()
    {
        if (!init)
        {
            return;
        }
        base.Update();
    }
}
