/*
 * The look of the swan and her brothers (BlackSwan): each brother (0 to 4) is shown as a man until
 * he is turned into a swan (TransformBrother). Init turns them all back. Whether a brother is
 * turned is kept here, so the creature asks the view (IsTransformed).
 */
using UnityEngine;

public class BlackSwanAnim : CreatureAnimScript
{
    public const int brotherCount = 5;

    /// <summary>
    /// The animators of the brothers, by index; each has a Transform bool.
    /// </summary>
    public Animator[] brothers = new Animator[brotherCount];

    private BlackSwan _script;
    private bool[] _transformed = new bool[brotherCount];

    public void SetScript(BlackSwan script)
    {
        _script = script;
    }

    public void Init()
    {
        for (int i = 0; i < brotherCount; i++)
        {
            SetBrother(i, false);
        }
    }

    public bool IsTransformed(int index)
    {
        return index >= 0 && index < brotherCount && _transformed[index];
    }

    public void TransformBrother(int index)
    {
        if (index >= 0 && index < brotherCount)
        {
            SetBrother(index, true);
        }
    }

    private void SetBrother(int index, bool transformed)
    {
        _transformed[index] = transformed;
        if (brothers != null && index < brothers.Length && brothers[index] != null)
        {
            brothers[index].SetBool("Transform", transformed);
        }
    }
}
