/*
 * Plain data holders used across the app: audit fields, photo and scanned-page records, chat
 * messages, patient-check and clinical payloads, and a city lookup. They only hold values; apart
 * from ToString overrides that pick a display field, no member computes or validates anything.
 * Values reach them by assignment or deserialization, and classes nest only through property
 * types, such as CheckPatientResponse holding a GetPatientInfo.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Xamarin.Forms;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    /// <summary>
    /// The DateTime members default to DateTime.MinValue when never set, so a missing timestamp
    /// reads as that value rather than null.
    /// </summary>
    public class BaseEntity
    {
        public int Id { get; set; }
        public int Status { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public DateTime ServerModifiedOn { get; set; }
        public string ServerModifiedBy { get; set; }
        public DateTime DeviceModifiedOn { get; set; }
        public string DeviceModifiedBy { get; set; }
    }

    /// <summary>
    /// Document metadata plus optional raw bytes; ToString returns DocumentID, so any control or
    /// log that formats a BasePhoto shows that ID.
    /// </summary>
    public class BasePhoto
    {
        public BasePhoto()
        {
        }

        public string DocumentID { get; set; }
        public string Longitude { get; set; }
        public string Latitude { get; set; }
        public string StorageType { get; set; }
        public string EntityID { get; set; }
        public string EntityType { get; set; }
        public string DocumentName { get; set; }
        public string DocumentTypeCode { get; set; }
        public string DocumentUrl { get; set; }
        public string File { get; set; }
        public string ContentType { get; set; }
        public string Size { get; set; }
        /// <summary>
        /// CreatedOn is text and CreatedOnDATE a DateTime; nothing here keeps the two in step, so
        /// each must be set separately.
        /// </summary>
        public string CreatedOn { get; set; }
        public DateTime CreatedOnDATE { get; set; }
        public string CreatedBy { get; set; }
        public int PhotoSource { get; set; }
        public byte[] ByteArray { get; set; }

        public override string ToString()
        {
            return DocumentID;
        }
    }

    public class BaseScannedPageImage
    {
        public BaseScannedPageImage()
        {
        }

        public string FileName { get; set; }
        /// <summary>
        /// PageNumber is a string, so ordering pages by it sorts as text, putting "10" before "2".
        /// </summary>
        public string PageNumber { get; set; }
        public byte[] ByteArray { get; set; }
    }

    /// <summary>
    /// A chat message that is itself an ObservableCollection&lt;Message&gt;, so an instance can
    /// also hold other messages; the collection raises change events only when items are added,
    /// removed, moved or replaced.
    /// </summary>
    public class Message : ObservableCollection<Message>
    {
        /// <summary>
        /// Every property below is a plain get/set over one of these fields and raises no
        /// PropertyChanged, so a binding shows a new value only after it is read again.
        /// </summary>
        private string text;
        private string createdTimeAgo;
        private DateTime createdOn;
        private string strcreatedOn;
        private ImageSource imgSource;
        private string imageUrl;
        private string imagePath;
        private bool attachment;
        private bool HasTextMessage;
        private byte[] imageBytes;
        private byte[] thumbNailImageBytes;
        private byte[] largeImageBytes;
        private string fromDisplayName;
        private string largeImageUrl;
        private bool isOffline;
        private Color themeColor;
        private bool isIncoming;

        /// <summary>
        /// Attachment display size as two separate values, both 0 until assigned.
        /// </summary>
        public double AttachemntSizeWidth { get; set; }
        public double AttachemntSizeHeight { get; set; }

        public Color ThemeColor
        {
            get { return themeColor; }
            set { themeColor = value; }
        }
        public string ImagePath
        {
            get { return imagePath; }
            set { imagePath = value; }
        }
        public bool IsOffline
        {
            get { return isOffline; }
            set { isOffline = value; }
        }
        public byte[] ThumbNailImageBytes
        {
            get { return thumbNailImageBytes; }
            set { thumbNailImageBytes = value; }
        }
        public byte[] LargeImageBytes
        {
            get { return largeImageBytes; }
            set { largeImageBytes = value; }
        }
        public string LargeImageUrl
        {
            get { return largeImageUrl; }
            set { largeImageUrl = value; }
        }
        public string ImageUrl
        {
            get { return imageUrl; }
            set { imageUrl = value; }
        }
        public string FromDisplayName
        {
            get { return fromDisplayName; }
            set { fromDisplayName = value; }
        }
        public string CreatedTimeAgo
        {
            get { return createdTimeAgo; }
            set { createdTimeAgo = value; }
        }
        public DateTime CreatedOn
        {
            get { return createdOn; }
            set { createdOn = value; }
        }
        public string StrCreatedOn
        {
            get { return strcreatedOn; }
            set { strcreatedOn = value; }
        }
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        public bool IsIncoming
        {
            get { return isIncoming; }
            set { isIncoming = value; }
        }
        public bool HasText
        {
            get { return HasTextMessage; }
            set { HasTextMessage = value; }
        }
        public bool HasAttachment
        {
            get { return attachment; }
            set { attachment = value; }
        }
        public ImageSource Source
        {
            get { return imgSource; }
            set { imgSource = value; }
        }
        public byte[] ImgBytes
        {
            get { return imageBytes; }
            set { imageBytes = value; }
        }
    }

    public class CheckPatientResponse
    {
        public GetPatientInfo data { get; set; }
        /// <summary>
        /// succeeded defaults to false, so a payload missing that key reads as a failed check.
        /// </summary>
        public bool succeeded { get; set; }
    }

    public class City
    {
        public int CityID { get; set; }
        public string CityName { get; set; }
        public string StateCode { get; set; }
        public string StateName { get; set; }
        public string FromZip { get; set; }
        public string ToZip { get; set; }

        public override string ToString()
        {
            // Returning CityName lets a list or picker that formats items with ToString show the
            // city name.
            return CityName;
        }
    }

    public class ClinicalDocumentType
    {
        public int ClinicalDocTypeID { get; set; }
        public string FileNetCode { get; set; }
        public string DocumentType { get; set; }
        public string Description { get; set; }
    }

    public class ClinicalDocumentTypes
    {
        /// <summary>
        /// The list property is named after its element type, so a deserializer matching by name
        /// expects the array under a ClinicalDocumentType key.
        /// </summary>
        public List<ClinicalDocumentType> ClinicalDocumentType { get; set; }
    }

    public class ClinicalInfoRequest
    {
        public string ron { get; set; }
    }

    public class ClinicalInfoResponse
    {
        public ClinicalInformation ClinicalInformation { get; set; }
    }

    /// <summary>
    /// Property names are upper-case to match payload keys by name; the double properties read 0
    /// when a key is absent, which cannot be told apart from a sent 0.
    /// </summary>
    public class ClinicalData
    {
        public string CLINICAL_INFO_NOT_AVAILABLE { get; set; }
        public string PREVIOUSNPWTDATEINITIATED { get; set; }
        public double PREVIOUSNPWT { get; set; }
        public string PREVIOUSTHERAPIES { get; set; }
        public double NUTRITIONSTATUS { get; set; }
        public string OSTEO_TREATMENTREGIMEN { get; set; }
        public double OSTEOMYELITISREGIMENRESOLVE { get; set; }
        public double ISCOMORBITITISDIABETICPRGRAM { get; set; }
        public double OSTEOMYELITISPRESENT { get; set; }
        public string CONTRIBUTINGCAUSEACCIDENTDATE { get; set; }
        public string CONTRIBUTINGCAUSEACCIDENTTYPE { get; set; }
        public double CONTRIBUTINGCAUSEWOUNDRESULT { get; set; }
        public string NUTRITIONACTION { get; set; }
        public string COMORBITITIESAPPLY { get; set; }
        public string OTHRTHRAPISCNDITINPRVNTED { get; set; }
        public string NPWTLOCATION { get; set; }
    }
}
