/*
 * Builds one tappable menu row: a 40×40 icon, a scaled gap and a label showing the translation of
 * the given key. A tap anywhere on the row runs the command with the row itself as the parameter;
 * a null command makes the row do nothing.
 */
using beldeLin.Languages;
using beldeLin.Styles;
using Xamarin.Forms;

namespace belroRel
{
	/// <summary>
	/// Inside namespace belroRel this class takes precedence over Xamarin.Forms.MenuItem, so new
	/// MenuItem in MainMenuPage builds this view.
	/// </summary>
	public class MenuItem : ContentView
	{
		public StackLayout iContent;

		public MenuItem(string imageFile, string _text, Command _command)
		{
			#region Content Creation

			iContent = new StackLayout
			{
				Style               = IonStyles.MenuItemStyle,
				HorizontalOptions   = LayoutOptions.FillAndExpand,
				Children            =
				{
					new Image
					{
						Source          = imageFile,
						HeightRequest   = 40,
						WidthRequest    = 40,
					},
					new ContentView
					{
						WidthRequest = 10 * App.ScaleFactor
					},
					new Label
					{
						Style             = IonStyles.MenuItemLabelStyle,
						Text              = Internationalization.Translate(_text),
						HorizontalOptions = LayoutOptions.FillAndExpand
					}
				}
			};

			#endregion

			Content             = iContent;
			Style               = IonStyles.MenuItemViewStyle;
			HorizontalOptions   = LayoutOptions.FillAndExpand;

			TapGestureRecognizer TapGestureRecognizer = new TapGestureRecognizer();
			TapGestureRecognizer.Tapped += (object s, System.EventArgs e) =>
			{
				if (_command != null)
				{
					_command.Execute(this);
				}
			};

			GestureRecognizers.Add(TapGestureRecognizer);

		}

	}
}
