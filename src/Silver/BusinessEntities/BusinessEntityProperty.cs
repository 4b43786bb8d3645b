/*
 * Declares an empty property type that holds no data.
 */
namespace Silver.BusinessEntities
{
    public class BusinessEntityProperty
    {
    }
}
