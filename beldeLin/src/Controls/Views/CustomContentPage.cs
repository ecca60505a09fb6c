/*
 * A ContentPage that carries per-page settings as public fields: transition animation type,
 * keyboard awareness and touch cancellation, none of which this class acts on itself. Setting
 * keyboardActioned stores the flag and raises keyboardActionedEvent.
 */
using System;
using Xamarin.Forms;
using beldeLin.Controls.iOnHealingDataEntities;

namespace beldeLin.Controls.Views
{
    public class CustomContentPage : ContentPage
    {
        public AnimationType TransitionAnimationType;
        public bool BeKeyboardAware = false;

        public bool CancelsTouchesInView = true;

        private bool _keyboardActioned = false;

        public event EventHandler<EventArgs> keyboardActionedEvent;

        public CustomContentPage()
        {
            TransitionAnimationType = AnimationType.Default;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public bool keyboardActioned
        {
            get
            {
                return _keyboardActioned;
            }

            set
            {
                _keyboardActioned = value;
                // Copying the delegate first means a handler removed after the null check cannot
                // cause a null call.
                EventHandler<EventArgs> onKeyboardAction = this.keyboardActionedEvent;
                if (onKeyboardAction != null)
                {
                    // Raised on every assignment, even when the value is unchanged, and with null
                    // EventArgs.
                    onKeyboardAction(this, null);
                }
            }

        }


    }
}
