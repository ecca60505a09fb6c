/*
 * Event arguments carrying one settable string: the text of a popup button.
 */
namespace beldeLin.Controls.Controls
{
    using System;

    public class CustomPopupEventArgs : EventArgs
    {
        public string ButtonText { get; set; }
    }
}
