/*
 * Declares an empty class in the Incendent namespace, holding no fields or methods.
 */
namespace Survival.Incendent
{
    public class MenuQuestContainer
    {
    }
}
