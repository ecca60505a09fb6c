/*
 * Subclasses CustomCachedImage, passing two zeros to its constructor and adding no members.
 */
using Xamarin.Forms;


namespace beldeLin.Controls
{
	public class CustomImageButton : CustomCachedImage
	{
		

		public CustomImageButton() : base(0, 0)
		{
			
		}

	}
}
