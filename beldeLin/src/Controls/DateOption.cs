using System;

namespace beldeLin.Controls
{
    /// <summary>
    /// Date option.
    /// This class is representative of the display picker object used for picking dates inside of iOn.
    /// </summary>
    public class DateOption
    {
        /// <summary>
        /// Gets or sets the str date.
        /// For use in Forms.
        /// </summary>
        /// <value>The str date.</value>
        public string strDate { get; set; }
        /// <summary>
        /// Gets or sets the dte date.
        /// For manipulation.
        /// </summary>
        /// <value>The dte date.</value>
        public DateTime dteDate { get; set; }
    }
}
