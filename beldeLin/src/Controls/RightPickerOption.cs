using Xamarin.Forms;
using beldeLin.Styles;

namespace beldeLin.Controls
{
    public class RightPickerOption {

        public RightPickerOption() { }

        public string Description { get; set; } //caption displayed in the picker

        public string Value { get; set; } // Internal value associated with the caption used in the code (not displayed)

        /// <summary>
        /// Xamarin.Forms pickers display each item through ToString, so the caption is what users
        /// see.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
    }
}
