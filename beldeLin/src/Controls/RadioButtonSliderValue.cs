/*
 * Value holder for one option, with bool, string, int and description values; ToString returns
 * strValue for display.
 */
namespace beldeLin.Controls
{
    public class RadioButtonSliderValue
    {
        public bool boolValue { get; set; }
        public string strValue { get; set; }
        public string strDescription { get; set; }
        public int intValue { get; set; }

        public override string ToString()
        {
            return strValue;
        }
    }
}
