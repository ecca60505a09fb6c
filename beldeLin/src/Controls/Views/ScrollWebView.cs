/*
 * A WebView with one extra flag, IsBottomReached, held in the BindableProperty system rather than
 * a field so bindings can use it.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace beldeLin.Controls.Views
{
	public class ScrollWebView : WebView
	{
        public bool IsBottomReached
        {
            get => (bool)GetValue(IsBottomReachedProperty);
            set => SetValue(IsBottomReachedProperty, value);
        }

        /// <summary>
        /// Starts false and binds two-way by default, so a value set on the view is pushed back to
        /// the bound source.
        /// </summary>
        public static BindableProperty IsBottomReachedProperty = BindableProperty.Create(
            propertyName: nameof(IsBottomReached),
            returnType: typeof(bool),
            declaringType: typeof(ScrollWebView),
            defaultValue: false, defaultBindingMode: BindingMode.TwoWay);

        public ScrollWebView() : base()
		{
			
		}
	}
}
