/*
 * Declares two classes, neither of which has any members.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class ProductSample
    {
    }

    public class ProductSampleItem
    {
    }
}
