/*
 * Request and response shapes for looking up wound cycle information by ron and dob.
 */
using System;
using Newtonsoft.Json;

namespace beldeLin.Controls.lanlaLioDataEntities
{
    public class WoundCycleInfoRequest
    {
        public string ron { get; set; }
        public string dob { get; set; }
    }


    public class WoundCycleInfoResponse
    {
        public string ron { get; set; }
        public string patientId { get; set; }
        public string code { get; set; }
        public string noteCode { get; set; }
        /// <summary>
        /// The range bounds are typed DateTime, while receivedDT stays a string.
        /// </summary>
        public DateTime fromDT { get; set; }
        public DateTime thruDT { get; set; }
        public string receivedDT { get; set; }
    }
}
