/*
 * Value converters for XAML bindings that turn a bound value into a boolean, a color, an image
 * source or an image file name. The lookup converters keep a string or list given to their
 * constructor and compare each bound value against it. The cell converters map a string key to an
 * image file name, choosing an "on" or "off" variant from a flag fixed at construction. No state
 * is shared between classes; each instance holds only its constructor argument. Most ConvertBack
 * methods return a fixed value rather than rebuilding the source value, so those converters only
 * carry data from source to target.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace beldeLin.Controls
{
    public class WithInLookupTypeConverter : IValueConverter
    {
        /// <summary>
        /// Holds the caller's list by reference, not a copy, so adding to or removing from that
        /// list later changes what Convert returns for the same value.
        /// </summary>
        List<string> isType = new List<string>();
        public WithInLookupTypeConverter(List<string> _isType)
        {
            isType = _isType;
        }

        /// <summary>
        /// The value is cast to string, so a bound value of another type throws
        /// InvalidCastException. A null value casts and is reported as contained only if the list
        /// holds a null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // List<string>.Contains uses ordinal, case-sensitive string equality. With the list
            // {"A","B"}, a value of "B" gives true, while "b" or "C" gives false.
            if (isType.Contains((string)value))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns an empty string whatever the input, so a two-way binding using this converter
        /// writes an empty string back to its source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }

    public class ByteArrayToImageSourceConverter : IValueConverter
    {

        /// <summary>
        /// A null value yields a null image source, so the bound image shows nothing.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            // The as cast yields null for any value that is not a byte array; the null check above
            // only covers a value that is itself null.
            var bytes = value as byte[];
            // The factory builds a new MemoryStream over the same array each time it runs, so the
            // image can be loaded more than once without reading from a spent stream.
            return ImageSource.FromStream(() => new MemoryStream(bytes));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only source-to-target conversion is supported; a binding that pushes back through
            // this converter gets NotSupportedException.
            throw new NotSupportedException();
        }
    }

    public class NotWithInLookupTypeConverter : IValueConverter
    {
        List<string> isType = new List<string>();
        /// <summary>
        /// Like the converter above, keeps the caller's list by reference rather than copying it.
        /// </summary>
        public NotWithInLookupTypeConverter(List<string> _isType)
        {
            isType = _isType;
        }
        /// <summary>
        /// Exact inverse of WithInLookupTypeConverter.Convert: with the list {"A","B"}, "C" gives
        /// true and "A" gives false, and a non-string value throws on the cast.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!isType.Contains((string)value))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }

    public class IsNotNullOrEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both null and "" give false; any other string, including one made only of spaces,
            // gives true.
            return !string.IsNullOrEmpty((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Applies the same test to the target value, so the source receives a bool, not the
            // original string.
            return !string.IsNullOrEmpty((string)value);
        }
    }

    public class NegateBooleanConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing to bool throws on null or on any non-bool value, so the bound property must
            // be a non-null bool.
            return !((bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Negation is its own inverse, so a two-way binding round-trips: true becomes false in
            // the view and false again on the way back.
            return !((bool)value);
        }
    }

    public class ContainsLookupTypeConverter : IValueConverter
    {
        private string isType = string.Empty;
        public ContainsLookupTypeConverter(string _isType)
        {
            isType = _isType;
        }
        /// <summary>
        /// Here the bound value is the list and the constructor string is the item searched for,
        /// the reverse of WithInLookupTypeConverter. A value that is not a List&lt;string&gt;
        /// throws on the cast, and a null value passes the cast and then throws on Contains.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (((List<string>)value).Contains(isType))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns a new empty list whatever the input, so a two-way binding would replace the
            // source list with an empty one.
            return new List<string> { };
        }
    }

    public class NotContainsLookupTypeConverter : IValueConverter
    {
        private string isType = string.Empty;
        public NotContainsLookupTypeConverter(string _isType)
        {
            isType = _isType;
        }
        /// <summary>
        /// Inverse of ContainsLookupTypeConverter.Convert, with the same cast and null behaviour:
        /// for a bound list {"A"}, a constructor string of "B" gives true.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!((List<string>)value).Contains(isType))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new List<string> { };
        }
    }

    public class IsLookupTypeConverter : IValueConverter
    {
        private string isType = string.Empty;
        public IsLookupTypeConverter(string _isType)
        {
            isType = _isType;
        }
        /// <summary>
        /// The string == operator compares by value, ordinal and case-sensitive; a null value
        /// equals the stored string only when that string is also null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((string)value == isType)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }

    public class IsNotLookupTypeConverter : IValueConverter
    {
        private string isType = string.Empty;

        public IsNotLookupTypeConverter(string _isType)
        {
            isType = _isType;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty value gives false before the inequality test, so "" never counts as "not
            // this type". With a stored string of "X": "" gives false, "X" gives false, "Y" gives
            // true, and null gives true because null is not equal to string.Empty.
            if ((string)value == string.Empty)
                return false;
            else if ((string)value != isType)
                return true;
            else
                return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }

    public class CellLabelColorConverter : IValueConverter
    {
        /// <summary>
        /// The field initializer and the parameterless constructor set the same default; only the
        /// one-argument constructor replaces it.
        /// </summary>
        private Color color = Styles.IonColors.EntryColor;
        public CellLabelColorConverter()
        {
            color = Styles.IonColors.EntryColor;
        }
        public CellLabelColorConverter(Color _color)
        {
            color = _color;
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // true selects the configured color and false always selects the default entry color;
            // with the parameterless constructor both branches return the same color.
            if ((bool)value)
            {
                return color;
            }
            else
            {
                return Styles.IonColors.EntryColor;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns false whatever the input.
            return false;
        }
    }

    public class CellAccesoryImageConverter : IValueConverter
    {
        private bool isOn = false;
        public CellAccesoryImageConverter()
        {
            isOn = false;
        }
        public CellAccesoryImageConverter(bool _isOn)
        {
            isOn = _isOn;
        }
        /// <summary>
        /// Keys are compared in sequence with ordinal string equality; several keys share one "on"
        /// image, and the flag only chooses between that image and the common "off" image. A null
        /// value matches no key and falls through to the "off" image, while a non-string value
        /// throws on the cast.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((string)value == "ConsultEntity")
            {
                return isOn ? "AccesoryCellArrowOnConnectConsult.png" : "AccesoryCellArrowOff.png";
            }
            else if ((string)value == "ConnectEntity")
            {
                return isOn ? "AccesoryCellArrowOnConnectConsult.png" : "AccesoryCellArrowOff.png";
            }
            else if ((string)value == "OrderTherapyEntity")
            {
                return isOn ? "AccesoryCellArrowOnOrders.png" : "AccesoryCellArrowOff.png";
            }
            else if ((string)value == "OrderSuppliesEntity")
            {
                return isOn ? "AccesoryCellArrowOnOrders.png" : "AccesoryCellArrowOff.png";
            }
            else if ((string)value == "1")
            {
                return isOn ? "AccesoryCellArrowOnManageOutcomes.png" : "AccesoryCellArrowOff.png";
            }
            else if ((string)value == "4")
            {
                return isOn ? "AccesoryCellArrowOnManageOutcomes.png" : "AccesoryCellArrowOff.png";
            }
            else if ((string)value == "2")
            {
                return isOn ? "AccesoryCellArrowOnManageOutcomes.png" : "AccesoryCellArrowOff.png";
            }
            else if ((string)value == "3")
            {
                return isOn ? "AccesoryCellArrowOnManageOutcomes.png" : "AccesoryCellArrowOff.png";
            }
            else if ((string)value == "ProductPortfolio")
            {
                return isOn ? "AccesoryCellArrowOnProductPortfolio.png" : "AccesoryCellArrowOff.png";
            }
            else if ((string)value == "VideoProduct")
            {
                return isOn ? "AccesoryCellArrowOnProductVideos.png" : "AccesoryCellArrowOff.png";
            }
            else if ((string)value == "TreatmentProduct")
            {
                return isOn ? "AccesoryCellArrowOnProductSelection.png" : "AccesoryCellArrowOff.png";
            }
            else if ((string)value == "DistributorEntity")
            {
                return isOn ? "AccesoryCellArrowOnDistributors.png" : "AccesoryCellArrowOff.png";
            }
            else
            {
                // Any unmatched key gets the "off" image, whatever the flag.
                return "AccesoryCellArrowOff.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }

    public class CellContextActionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the same constant string for every input, ignoring value and parameter.
            return "KK";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }

    public class CellImageConverter : IValueConverter
    {
        private bool isOn = false;
        public CellImageConverter()
        {
            isOn = false;
        }
        public CellImageConverter(bool _isOn)
        {
            isOn = _isOn;
        }
        /// <summary>
        /// Unlike the accessory converter, each key has its own pair of images, and an unmatched
        /// key is returned as the result itself.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((string)value == "MyRequests")
            {
                return isOn ? "MyRequestsCell.png" : "MyRequestsCellOff.png";
            }
            else if ((string)value == "NewRequests")
            {
                return isOn ? "NewRequestsCell.png" : "NewRequestsCellOff.png";
            }
            else if ((string)value == "ConsultEntity")
            {
                return isOn ? "ConsultCell.png" : "ConsultCellOff.png";
            }
            else if ((string)value == "ConnectEntity")
            {
                return isOn ? "ConnectCell.png" : "ConnectCellOff.png";
            }
            else if ((string)value == "OrderTherapyEntity")
            {
                return isOn ? "OrderTherapyCell.png" : "OrderTherapyCellOff.png";
            }
            else if ((string)value == "OrderSuppliesEntity")
            {
                return isOn ? "OrderSuppliesCell.png" : "OrderSuppliesCellOff.png";
            }
            else if ((string)value == "1")
            {
                return isOn ? "ManageOutcomesContinueCell.png" : "ManageOutcomesContinueCellOff.png";
            }
            else if ((string)value == "4")
            {
                return isOn ? "ManageOutcomesHoldCell.png" : "ManageOutcomesHoldCellOff.png";
            }
            else if ((string)value == "2")
            {
                return isOn ? "ManageOutcomesResumeCell.png" : "ManageOutcomesResumeCellOff.png";
            }
            else if ((string)value == "3")
            {
                return isOn ? "ManageOutcomesDiscontinueCell.png" : "ManageOutcomesDiscontinueCellOff.png";
            }
            else if ((string)value == "QuickTrackEntityQUATALIX")
            {
                return isOn ? "QuickTrackCell.png" : "QuickTrackCellOff.png";
            }
            else if ((string)value == "SolreVexPatientEntity")
            {
                return isOn ? "MOPatientCell.png" : "SolreVexPatientCellOff.png";
            }
            else if ((string)value == "SolreVexPatientWoundEntity")
            {
                return isOn ? "MOPlusIcon.png" : "SolreVexPatientWoundCellOff.png";
            }
            else if ((string)value == "PatientApprovedImage")
            {
                return "Link.png";
            }
            else if ((string)value == "PatientUnApprovedImage")
            {
                return "UnLink.png";
            }
            else if ((string)value == "SolreVexPatientWoundAssessmentEntity")
            {
                return isOn ? "MOPlusIcon.png" : "SolreVexPatientWoundCellOff.png";
            }
            else if ((string)value == "CustomerAccountEntity")
            {
                return isOn ? "CustomerAccountCell.png" : "CustomerAccountCellOff.png";
            }
            else
            {
                // Returning the value unchanged lets a binding pass an image file name straight
                // through; a null value yields null.
                return (string)value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }
}
