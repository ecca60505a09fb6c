using System.Collections.Generic;
using System.Linq;
using beldeLin.Controls.iOnHealingDataEntities;

namespace beldeLin.Controls.Helpers
{
    public enum eLookUpType
    {
        // The options of a radio row's own picker, whose one use, the diabetic-programme
        // question, is answered yes or no.
        LEFT_RIGHT = 2
    }

    public enum LookupCategory
    {
        YesNoSelect = 2
    }

    /// <summary>
    /// Option lists that ship with the app, by lookup group number. Values are the option texts,
    /// which the pages compare with "Yes" and "No".
    /// </summary>
    public static class LookupUtils
    {
        static readonly Dictionary<int, string[]> Groups = new Dictionary<int, string[]>
        {
            { 1, new[] { "Dietary consult", "Protein supplements", "Vitamin and mineral supplements", "Blood glucose control", "Weight management" } },
            { 2, new[] { "Yes", "No" } },
            { 3, new[] { "Workers' compensation", "Motor vehicle accident", "Other accident" } },
            { 4, new[] { "Moist wound therapy", "Debridement", "Offloading", "Compression" } },
            { 5, new[] { "Saline or gauze dressings", "Hydrogel dressings", "Alginate or hydrocolloid dressings", "Absorptive dressings", "Debridement", "Compression therapy", "Other" } },
            { 6, new[] { "Excessive drainage", "Infection", "Poor circulation", "Patient unable to comply", "Other" } },
            { 7, new[] { "Diabetes", "Immobility", "Obesity", "Malnutrition", "Smoking", "Peripheral vascular disease", "Renal disease", "Cardiac disease", "Immunosuppression", "Anemia" } },
            { 8, new[] { "Antibiotic therapy", "Surgical debridement", "Hyperbaric oxygen therapy" } },
            { 9, new[] { "Home", "Skilled nursing facility", "Long-term acute care hospital", "Inpatient rehabilitation facility", "Hospital" } }
        };

        /// <summary>
        /// Delivery times from 6:00 AM to 9:00 PM every half hour, after a blank first entry.
        /// </summary>
        public static IEnumerable<string> _timeValues = new[] { string.Empty }.Concat(
            Enumerable.Range(12, 31).Select(half =>
            {
                int hour = half / 2;
                int hour12 = hour > 12 ? hour - 12 : hour;
                return hour12 + (half % 2 == 0 ? ":00 " : ":30 ") + (hour < 12 ? "AM" : "PM");
            })).ToList();

        public static List<LookupItem> GetLookUps(int category)
        {
            string[] descriptions;
            if (!Groups.TryGetValue(category, out descriptions))
                return new List<LookupItem>();
            return descriptions.Select((description, index) => new LookupItem
            {
                LookupType = category.ToString(),
                LookupValue = description,
                LookupDescription = description,
                LookupSort = (index + 1).ToString()
            }).ToList();
        }

        public static List<LookupItem> GetLookUps(LookupCategory category)
        {
            return GetLookUps((int)category);
        }

        public static List<LookupItem> GetLookUps(eLookUpType type)
        {
            return GetLookUps((int)type);
        }
    }
}
