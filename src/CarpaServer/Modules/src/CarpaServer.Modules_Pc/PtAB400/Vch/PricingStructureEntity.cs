/*
 * Declares an empty class whose only member is a parameterless constructor that does nothing.
 */
namespace CarpaServer.Vch
{
    public class PricingStructureEntity
    {
        public PricingStructureEntity()
        {

        }
    }
}
