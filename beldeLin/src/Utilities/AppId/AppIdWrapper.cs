using System;
using System.Reflection;

namespace beldeLin.Utilities.AppId
{
    /// <summary>
    /// StringValueAttribute
    /// </summary>
    public class StringValue : System.Attribute
    {
        /// <summary>
        /// The value is set once in the constructor and cannot change afterwards.
        /// </summary>
        private readonly string _value;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value"></param>
        public StringValue(string value)
        {
            _value = value;
        }

        /// <summary>
        /// Value of the StringValueAttribute
        /// </summary>
        public string Value
        {
            get { return _value; }
        }

    }

    /// <summary>
    /// String enumerators
    /// </summary>
    public static class StringEnum
    {
        /// <summary>
        /// Gets the string value associated with the given enum value.
        /// </summary>
        /// <param name="value">Name of the enum value.</param>
        /// <returns>String Value</returns>
        public static string GetStringValue(Enum value)
        {
            // Null is returned when the enum member has no StringValue attribute.
            string output = null;
            Type type = value.GetType();

            //Look for our 'StringValueAttribute' 

            //in the field's custom attributes
            FieldInfo fi = type.GetRuntimeField(value.ToString());
            // The lookup uses the member's name, so a value that is not a defined member, or a
            // combination of flags, finds no field and fi is null.
            var attrs = fi.GetCustomAttributes(typeof(StringValue), false) as StringValue[];
            if (attrs != null && attrs.Length > 0)
            {
                // Only the first attribute found is used.
                output = attrs[0].Value;
            }


            return output;
        }

    }


}
