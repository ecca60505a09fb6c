/*
 * Holds no popup logic of its own. Callers report a chosen option, a dismissal or an appearance
 * through the three public methods, and each method re-raises it as the matching event with this
 * image as sender. ParentPage and ImageSourceName are only stored here for those callers.
 */
using System;
using Xamarin.Forms;

namespace beldeLin.Controls.Controls
{
    public class ImageWithPopupMenu : Image
    {
        public Page ParentPage { get; set; }

        public string ImageSourceName { get; set; }
        public event EventHandler<OptionSelectedEventArgs> OnOptionSelected;

        public event EventHandler<EventArgs> OnPopupDismissed;

        public event EventHandler<EventArgs> OnPopupAppeared;


        public ImageWithPopupMenu() : base()
        {

        }

        /// <summary>
        /// The option string is passed through as given, null included, and subscribers receive it
        /// in OptionSelected.
        /// </summary>
        public void SetSelectedOption(string selectedOption)
        {
            try
            {
                OptionSelectedEventArgs selectedOptionEventArgs = new OptionSelectedEventArgs
                {
                    OptionSelected = selectedOption
                };
                OnOptionSelected?.Invoke(this, selectedOptionEventArgs);
            }
            catch (Exception ex)
            { }
        }

        public void PopupDismissed()
        {
            try
            {
                EventArgs eventArgs = new EventArgs();
                OnPopupDismissed?.Invoke(this, eventArgs);
            }
            catch (Exception ex)
            { }
        }

        public void PopupAppeared()
        {
            try
            {
                EventArgs eventArgs = new EventArgs();
                OnPopupAppeared?.Invoke(this, eventArgs);
            }
            catch (Exception ex)
            { }
        }
    }

    public class OptionSelectedEventArgs : EventArgs
    {
        public string OptionSelected { get; set; }
    }
}
