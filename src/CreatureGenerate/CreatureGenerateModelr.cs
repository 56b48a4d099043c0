/*
 * Declares an empty model class that has only a parameterless constructor.
 */
namespace CreatureGenerate
{
    public class CreatureGenerateModelr
    {
        public CreatureGenerateModelr()
        {

        }
    }
}
