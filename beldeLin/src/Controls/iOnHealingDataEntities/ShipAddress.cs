/*
 * A shipping address whose members all come from Address.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class ShipAddress : Address
    {
    }
}
