/*
 * Label subclass adding a Link string property that raises a change notification only when the
 * value differs ordinally.
 */
using System;
using Xamarin.Forms;

namespace belroRel.Views
{
	public class LinkedLabel : Label
	{
		private string link;

		public string Link
		{
			get
			{
				return link;
			}
			set
			{
				if (string.Equals(link, value, StringComparison.Ordinal)) return;
				link = value;
				OnPropertyChanged("Link");
			}
			}
		
	}
}
