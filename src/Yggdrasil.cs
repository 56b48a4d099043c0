public class Yggdrasil : CreatureBase
{
}
