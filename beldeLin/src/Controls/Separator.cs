using Xamarin.Forms;

namespace beldeLin.Controls
{
    public class Separator : ContentView
    {

        /// <summary>
        /// The inner line sets its own height and style. This outer view only adds the spacing
        /// style around it.
        /// </summary>
        public Separator()
        {
            //uses styles to have a zero height and the right margin 

            Content = new SeparatorLine();
            Style = Styles.IonStyles.SeparatorViewStyle;

        }
    }


    //Concretely separates two areas in the screen
    public class SeparatorLine : ContentView
    {
        public SeparatorLine()
        {
            //Use the default grey separator color
            HeightRequest = 1;
            Style = Styles.IonStyles.SeparatorStyle;
        }

        /// <summary>
        /// No style is set here, so only the given height and color shape the line.
        /// </summary>
        public SeparatorLine(double height, Color color)
        {
            //Creates a separator with specified height and colors
            HeightRequest = height;
            BackgroundColor = color;
        }
    }
}
