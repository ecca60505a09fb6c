/*
 * Shapes for email verification: the validation result (with IsVerified as a string), the
 * available email and mobile options, and the request identifying device, last name and email.
 */
using System;

namespace beldeLin.Controls.iOnHealingDataEntities
{    
    public class ValidateEmailResponse
    {
        public string IsVerified { get; set; }
        public string Message { get; set; }
        public string Type { get; set; }
    }
 
    public class VerificationOptionResponse
    {
        public string email { get; set; }
        public string mobile { get; set; }
    }

    public class VerificationOptionsRequest
    {
        public string MobileDeviceID { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
    }

}
