namespace beldeLin.Utilities.Media
{
    /// <summary>
    /// Ret
    /// </summary>
    public class MediaServiceReturn
    {
        /// <summary>
        /// Images
        /// </summary>
        public System.Collections.Generic.List<string> images { get; set; }
        /// <summary>
        /// Last image index
        /// </summary>
        public int lastimageindex { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public MediaServiceReturn()
        {
            // The list starts empty rather than null, so callers can add to it or read its count
            // without a null check.
            images = new System.Collections.Generic.List<string>();
            // Zero is the starting index whether or not any image has been added yet.
            lastimageindex = 0;
        }
    }

}
