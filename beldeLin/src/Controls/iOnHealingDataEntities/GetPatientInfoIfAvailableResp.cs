/*
 * Holds the result of a patient lookup: GetPatientInfoIfAvailableResp contains Patient records,
 * each with a PatientName and a list of Address entries. Computed getters normalize raw values
 * each time they are read. They produce a display name, a ZIP without its hyphen suffix, a DOB
 * with apostrophes removed, and the address to ship to.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class PatientName
    {
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string middleName { get; set; }

		public string PatientDisplayName
		{
			get
			{
                // Formats the name as "last, first middle". With lastName X, firstName Y and no
                // middle name, the result is "X, Y " with a trailing space.
                return string.Format("{0}, {1} {2}", lastName, firstName, middleName);
			}
		}
    }

    public class Address
    {
        public string type { get; set; }
        public string streetAddress1 { get; set; }
        public string streetAddress2 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string postalCode { get; set; }

        public string ZipCode { get
            {
                string _zip = "";
                // Keeps the text before the first hyphen, so "12345-6789" becomes "12345". A null
                // postalCode throws a NullReferenceException here.
                if (postalCode.Contains("-"))
                {
                    _zip = postalCode.Split('-')[0];
                }
                else
                {
                    _zip = postalCode;
                }
                return _zip;
            } }
    }

    public class Patient
    {
        public string patientID { get; set; }
        public PatientName patientName { get; set; }
        public string dob { get; set; }

        public string PatientDOB { 
            get
            {
                string _dob = "";
                // Splitting on apostrophes and joining the pieces removes every apostrophe, so
                // 'abc' becomes abc. A null dob throws.
                if (dob.Contains("\'"))
                {
                    string[] _arDOB = dob.Split('\'');
                    for (int i = 0; i < _arDOB.Length; i++)
                    {
                        _dob = _dob + _arDOB[i];
                    }
                }
                else
                {
                    _dob = dob;
                }
                return _dob;
            } 
        }
        public string phone { get; set; }
        public string solvaliaPatientAccountNumber { get; set; }
        public string ron { get; set; }
        public string emergencyContactName { get; set; }
        public string emergencyContactPhone { get; set; }
        public List<Address> addresses { get; set; }

        public Address ShipAddress { get
            {
                Address _add = null;
                // With several addresses, the first one whose type matches "Shipping" (ignoring
                // case) is returned, or null if none matches; a null type throws. A single address
                // is returned whatever its type. An empty list gives null, and a null list throws.
                if (addresses.Count > 1)
                {
                    _add = addresses.Where(X => X.type.ToUpper() == "Shipping".ToUpper()).FirstOrDefault();
                }
                else if (addresses.Count == 1)
                {
                    _add = addresses[0];
                }
                return _add;
            } }

    }

    public class GetPatientInfoIfAvailableResp
    {
        public List<Patient> patients { get; set; }
    }
}
