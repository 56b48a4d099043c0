public class UseSkill
{
}
