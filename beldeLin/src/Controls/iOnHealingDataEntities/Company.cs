/*
 * A company record built on BaseEntity, with an integer ID, a name, a ZIP and a nullable type
 * code.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class Company : BaseEntity
    {
        public Company()
        {
        }

        public int CompanyID { get; set; }

        public string CompanyName { get; set; }

        public string CompanyZip { get; set; }

        public int? CompanyType { get; set; }
    }
}
