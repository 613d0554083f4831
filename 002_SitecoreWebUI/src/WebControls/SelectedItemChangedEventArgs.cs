/*
 * Event data holding one string, the selected value, set at construction.
 */
using System;

namespace Sitecore.Web.UI.WebControls
{
	public class SelectedItemChangedEventArgs : EventArgs
	{
		public SelectedItemChangedEventArgs(string selected)
		{
			Selected = selected;
		}

		public string Selected { get; set; }
	}
}
