/*
 * The special-skill tips of one creature, in the order the tip panel stacks them; each stays
 * hidden until revealed.
 */
using System.Collections.Generic;

public class CreatureSpecialSkillTipTable
{
    public List<CreatureSpecialSkillDesc> descList = new List<CreatureSpecialSkillDesc>();
}
