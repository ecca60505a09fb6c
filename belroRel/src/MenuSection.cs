/*
 * Builds a non-interactive section header that shows the translation of the given key in a styled
 * label.
 */
using beldeLin.Languages;
using beldeLin.Styles;
using Xamarin.Forms;

namespace belroRel
{
	public class MenuSection : ContentView
	{
		public MenuSection(string _text)
		{
			#region Content Creation

			StackLayout Content = new StackLayout
			{
				Style               = IonStyles.MenuSectionStyle,
				HorizontalOptions   = LayoutOptions.FillAndExpand,
				Children            =
				{
					new Label
					{
						Style               = IonStyles.MenuSectionLabelStyle,
						Text                = Internationalization.Translate(_text),
						HorizontalOptions   = LayoutOptions.FillAndExpand
					}
				}
			};

			#endregion

			// base is needed because the local named Content hides the Content property.
			base.Content = Content;

			Style = IonStyles.MenuSectionViewStyle;

		}

	}
}
