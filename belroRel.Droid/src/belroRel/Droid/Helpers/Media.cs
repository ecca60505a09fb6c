/*
 * Holds a media type string and returns it from ToString.
 */
using System;

namespace belroRel.Droid.Helpers
{
    public class Media
    {
        public string Type { get; set; }

        public override string ToString()
        {
            try
            {
                // Type is used as a format string, so a null Type or one with unbalanced braces
                // throws, and the error text is returned instead.
                return String.Format(Type);
            }
            catch (Exception e)
            {
                return "Error to-stringing the media object:  " + e.Message;
            }
        }
    }
}
