/*
 * A request carrying four lookup strings (lastName, ron, dob and zipCode), held as plain strings
 * with no checks.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class GetPatientInfoIfAvailableReq
    {
        public string lastName { get; set; }
        public string ron { get; set; }
        public string dob { get; set; }
        public string zipCode { get; set; }
    }
}
