/*
 * Pops modal pages off the top of a modal stack until one passes a test, leaving that page shown.
 * The type and instance overloads only build the test and forward it to the predicate version.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace belroRel.Helpers {
	public static class ModalHelper
	{
		public static async Task UnwindModalStackTo<PageType>(this INavigation navigation) where PageType : Page
		{
			await UnwindModalStackTo(navigation, p => p is PageType);
		}

		public static async Task UnwindModalStackTo(this INavigation navigation, Page page)
		{
			await UnwindModalStackTo(navigation, p => p == page);
		}

		public static async Task UnwindModalStackTo(this INavigation navigation, Func<Page, bool> predicate)
		{
			bool found = false;

			while (navigation != null && navigation.ModalStack.Count > 0)
			{
				var current = navigation.ModalStack[navigation.ModalStack.Count - 1];
				// The page below is read before the pop, because the loop then continues through
				// this page's Navigation. With stack A, B, C and target A, C and B are popped. If
				// no page matches, the stack is left empty and an exception is thrown.
				var parentPage = navigation.ModalStack.Count > 1 ? navigation.ModalStack[navigation.ModalStack.Count - 2] : null;

				if (predicate(current))
				{
					found = true;
					break;
				}

				await navigation.PopModalAsync();
				navigation = parentPage?.Navigation;
			}

			if (!found)
			{
				throw new Exception("Desired page not found in modal stack");
			}
		}
	}
}
