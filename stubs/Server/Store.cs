// Stand-in for the app's backend web services: the in-memory state (providers, devices,
// sessions, patients, orders, consults, wounds and assessments) and the rules kept on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using beldeLin.Controls.iOnHealingDataEntities;

namespace belroRel.Server
{
    public sealed class OneTimeCode
    {
        public string Code { get; set; }
        public DateTime Expires { get; set; }
        public int Failures { get; set; }
    }

    public sealed class ProviderAccount
    {
        public Profile Profile { get; set; }
        public byte[] PasswordSalt { get; set; }
        public byte[] PasswordHash { get; set; }
        public bool Verified { get; set; }
        public string FacilityName { get; set; }
        public string FacilityZip { get; set; }
        public string FacilityType { get; set; }
        public string ContactPreference { get; set; }
        public OneTimeCode VerificationCode { get; set; }
        public OneTimeCode RecoveryCode { get; set; }
        public DateTime FindPatientDay { get; set; }
        public int FindPatientFailures { get; set; }
    }

    /// <summary>A provider signed up on a device; its id is what the app logs in with.</summary>
    public sealed class DeviceLink
    {
        public string ProviderMobileDeviceID { get; set; }
        public int ProviderID { get; set; }
        public string MobileDeviceID { get; set; }
    }

    public sealed class DeviceRecord
    {
        public string MobileDeviceID { get; set; }
        public string DeviceToken { get; set; }
        public string DeviceType { get; set; }
        public string DeviceVersion { get; set; }
        public string DeviceVendorID { get; set; }
        public string DeviceModel { get; set; }
        public string PushNotificationService { get; set; }
        public string PushNotificationAppID { get; set; }
        public string PushNotificationID { get; set; }
    }

    public sealed class SessionRecord
    {
        public Session Session { get; set; }
        public int ProviderID { get; set; }
        public DateTime Expires { get; set; }
        public bool Ended { get; set; }
    }

    /// <summary>A patient known to the backend through the rental orders placed for them.</summary>
    public sealed class PatientRecord
    {
        public int PatientID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime DOB { get; set; }
    }

    public sealed class StoredDocument
    {
        public string DocType { get; set; }
        public string EntityId { get; set; }
        public string ClinicalDocTypeID { get; set; }
        public DateTime Created { get; set; }
        public byte[] Content { get; set; }
    }

    /// <summary>A resupply placed on a rental order through the order system.</summary>
    public sealed class ResupplyRecord
    {
        public string Ropn { get; set; }
        public DateTime Created { get; set; }
        public MuleReSupplyOrderRequestObject Request { get; set; }
    }

    public sealed class OrderRecord
    {
        public Order Order { get; set; }
        public int ProviderID { get; set; }
        public int PatientID { get; set; }
        public DateTime Created { get; set; }
        public bool IsTherapy { get; set; }
        public List<byte[]> Photos { get; } = new List<byte[]>();
        public byte[] Prescription { get; set; }
        public Dictionary<string, string> Clinical { get; set; }
        public DateTime? ClosedOn { get; set; }
        public string TrackingNumber { get; set; }
        public List<ResupplyRecord> Resupplies { get; } = new List<ResupplyRecord>();
        public List<StoredDocument> Documents { get; } = new List<StoredDocument>();

        public string Ron
        {
            get { return Order.CustomerRentalOrderNo; }
        }
    }

    /// <summary>A row of a provider's patient list.</summary>
    public sealed class PatientRow
    {
        public GetPatientInfo Info { get; set; }
        public int ProviderID { get; set; }
        public bool Active { get; set; }
        public bool Seen { get; set; }
    }

    public sealed class ConsultPhotoRecord
    {
        public ConsultationPhoto Photo { get; set; }
        public byte[] Bytes { get; set; }
    }

    public sealed class ConsultRecord
    {
        public Consultation Consult { get; set; }
        public int ProviderID { get; set; }
        public List<ConsultationMessage> Messages { get; } = new List<ConsultationMessage>();
        public List<ConsultPhotoRecord> Photos { get; } = new List<ConsultPhotoRecord>();
    }

    public sealed class WoundAssessmentRecord
    {
        public GetAssessment Data { get; set; }
        public DateTime Submitted { get; set; }
        /// <summary>The day the assessment counts for when assessment cycles are checked.</summary>
        public DateTime CoveredDay { get; set; }
        public List<int> ImageKeys { get; } = new List<int>();
        public byte[] Signature { get; set; }
        public byte[] Pdf { get; set; }
        /// <summary>
        /// Sent to the order system and not yet joined by the app backend's record of the same
        /// assessment (which the app sends next, with the photo files, signature and PDF).
        /// </summary>
        public bool AwaitingBackendRecord { get; set; }
    }

    public sealed class WoundRecord
    {
        public int WoundID { get; set; }
        public string Ron { get; set; }
        public int PatientID { get; set; }
        public string TypeDescription { get; set; }
        public string LocationDescription { get; set; }
        public string Orientation { get; set; }
        public string Direction { get; set; }
        public DateTime Created { get; set; }
        public DateTime? DischargedOn { get; set; }
        public string DischargeReason { get; set; }
        public List<WoundAssessmentRecord> Assessments { get; } = new List<WoundAssessmentRecord>();
    }

    public sealed class AssessmentRecord
    {
        public Assessment Assessment { get; set; }
        public int ProviderID { get; set; }
        public List<byte[]> Photos { get; set; }
        public List<byte[]> Signatures { get; set; }
        public byte[] Pdf { get; set; }
    }

    /// <summary>
    /// Everything the backend keeps. One lock guards it all: each call takes <see cref="Gate"/>
    /// for its reads and writes.
    /// </summary>
    public sealed class Store
    {
        public readonly object Gate = new object();
        public ReferenceData Data { get; }

        public List<ProviderAccount> Providers { get; } = new List<ProviderAccount>();
        public List<DeviceLink> DeviceLinks { get; } = new List<DeviceLink>();
        public List<DeviceRecord> Devices { get; } = new List<DeviceRecord>();
        public List<SessionRecord> Sessions { get; } = new List<SessionRecord>();
        public List<PatientRecord> Patients { get; } = new List<PatientRecord>();
        public List<OrderRecord> Orders { get; } = new List<OrderRecord>();
        public List<PatientRow> PatientRows { get; } = new List<PatientRow>();
        public List<ConsultRecord> Consults { get; } = new List<ConsultRecord>();
        public List<KeyValuePair<int, InformationRequest>> InformationRequests { get; } = new List<KeyValuePair<int, InformationRequest>>();
        public List<AssessmentRecord> Assessments { get; } = new List<AssessmentRecord>();
        public List<WoundRecord> Wounds { get; } = new List<WoundRecord>();
        public Dictionary<int, byte[]> Images { get; } = new Dictionary<int, byte[]>();
        public List<Dictionary<string, string>> DistributorRequests { get; } = new List<Dictionary<string, string>>();
        public List<Dictionary<string, string>> Ratings { get; } = new List<Dictionary<string, string>>();

        int nextProviderId = 1001;
        int nextDeviceId = 201;
        int nextOrderId = 5001;
        int nextRon = 40000001;
        int nextPatientId = 7001;
        int nextConsultId = 301;
        int nextMessageId = 1;
        int nextPhotoId = 1;
        int nextInformationRequestId = 401;
        int nextAssessmentId = 601;
        int nextWoundId = 9001;
        int nextWoundAssessmentId = 12001;
        int nextImageKey = 15001;
        readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

        public Store(ReferenceData data)
        {
            Data = data;
        }

        public int NewProviderId() { return nextProviderId++; }
        public string NewDeviceId() { return (nextDeviceId++).ToString(CultureInfo.InvariantCulture); }
        public int NewOrderId() { return nextOrderId++; }
        public string NewRon() { return (nextRon++).ToString(CultureInfo.InvariantCulture); }
        public int NewConsultId() { return nextConsultId++; }
        public string NewMessageId() { return (nextMessageId++).ToString(CultureInfo.InvariantCulture); }
        public string NewPhotoId() { return (nextPhotoId++).ToString(CultureInfo.InvariantCulture); }
        public int NewInformationRequestId() { return nextInformationRequestId++; }
        public int NewAssessmentId() { return nextAssessmentId++; }
        public int NewWoundId() { return nextWoundId++; }
        public int NewWoundAssessmentId() { return nextWoundAssessmentId++; }

        public int SaveImage(byte[] bytes)
        {
            int key = nextImageKey++;
            Images[key] = bytes;
            return key;
        }

        /// <summary>A random token for session ids, device links and fingerprints.</summary>
        public string NewToken()
        {
            var bytes = new byte[16];
            random.GetBytes(bytes);
            return new Guid(bytes).ToString("D").ToUpperInvariant();
        }

        /// <summary>A six-digit code.</summary>
        public string NewCode()
        {
            var bytes = new byte[4];
            random.GetBytes(bytes);
            return (BitConverter.ToUInt32(bytes, 0) % 1000000).ToString("D6", CultureInfo.InvariantCulture);
        }

        public void SetPassword(ProviderAccount account, string password)
        {
            var salt = new byte[16];
            random.GetBytes(salt);
            account.PasswordSalt = salt;
            account.PasswordHash = Hash(password, salt);
            // The fingerprint the app keeps for a later login changes with the password.
            account.Profile.Fingerprint = NewToken();
        }

        public static bool PasswordMatches(ProviderAccount account, string password)
        {
            if (account.PasswordHash == null || password == null)
                return false;
            return CryptographicOperations.FixedTimeEquals(Hash(password, account.PasswordSalt), account.PasswordHash);
        }

        static byte[] Hash(string password, byte[] salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, 10000, HashAlgorithmName.SHA256, 32);
        }

        public ProviderAccount Provider(int providerId)
        {
            return Providers.FirstOrDefault(p => p.Profile.ProviderID == providerId);
        }

        /// <summary>The session with this id, if it is known, not signed out and not expired.</summary>
        public SessionRecord FindSession(string sessionId)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
                return null;
            var session = Sessions.FirstOrDefault(s => s.Session.SessionID == sessionId.Trim());
            if (session == null || session.Ended || session.Expires < DateTime.Now)
                return null;
            return session;
        }

        public SessionRecord OpenSession(ProviderAccount account, DeviceLink link)
        {
            var now = DateTime.Now;
            var record = new SessionRecord
            {
                ProviderID = account.Profile.ProviderID,
                Expires = now.AddHours(Data.Settings.SessionHours),
                Session = new Session
                {
                    SessionID = NewToken(),
                    CreatedOn = Wire.IsoDate(now),
                    ExpiresOn = Wire.IsoDate(now.AddHours(Data.Settings.SessionHours)),
                    MobileDeviceID = link.ProviderMobileDeviceID,
                    EntityID = account.Profile.ProviderID.ToString(CultureInfo.InvariantCulture),
                    AndroidBuildVersion = Data.Settings.AndroidBuildVersion,
                    iOSBuildVersion = Data.Settings.iOSBuildVersion
                }
            };
            Sessions.Add(record);
            return record;
        }

        public PatientRecord FindOrAddPatient(string firstName, string lastName, DateTime dob)
        {
            var patient = Patients.FirstOrDefault(p => p.DOB.Date == dob.Date
                && string.Equals(p.FirstName, firstName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(p.LastName, lastName, StringComparison.OrdinalIgnoreCase));
            if (patient == null)
            {
                patient = new PatientRecord { PatientID = nextPatientId++, FirstName = firstName, LastName = lastName, DOB = dob.Date };
                Patients.Add(patient);
            }
            return patient;
        }

        /// <summary>The therapy (rental) order with this number.</summary>
        public OrderRecord RentalOrder(string ron)
        {
            if (string.IsNullOrWhiteSpace(ron))
                return null;
            return Orders.FirstOrDefault(o => o.IsTherapy && o.Ron == ron.Trim());
        }

        /// <summary>The therapy order with this number whose patient was born on that day.</summary>
        public OrderRecord RentalOrder(string ron, string dob)
        {
            var order = RentalOrder(ron);
            return order != null && Wire.SameDay(dob, order.Order.CustomerDOB) ? order : null;
        }

        public PatientRow PatientRow(int providerId, string ron)
        {
            return PatientRows.FirstOrDefault(r => r.ProviderID == providerId && r.Active && !string.IsNullOrEmpty(ron) && r.Info.RONumber == ron.Trim());
        }
    }
}
