/*
 * Describes one customer account with identifiers and a postal address. The CustomerAccounts
 * wrapper holds these accounts in an IList that is null until set.
 */
using System.Collections.Generic;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class CustomerAccounts
    {
        public IList<CustomerAccount> CustomerAccount { get; set; }
    }

    public class CustomerAccount
    {
        public string CustomerPK { get; set; }
        public string AccountID { get; set; }
        public string SiteUseID { get; set; }
        public string AccountName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string ZIP {get;set;}
        public string City { get; set; }
        public string State { get; set; }

        /// <summary>
        /// String concatenation treats null parts as empty, so an account with neither AccountName
        /// nor Address1 prints " - ".
        /// </summary>
        public override string ToString()
        {
            return AccountName + " - " + Address1;
        }
    }
}
