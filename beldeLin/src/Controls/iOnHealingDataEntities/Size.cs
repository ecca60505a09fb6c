/*
 * An identifier and a name, both held as strings.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class Size
    {
        public string ID { get; set; }
        public string Name { get; set; }
    }
}
