/*
 * A Button used as the trigger for an authentication request. Authenticate clears Success and
 * Failed and flips the bindable Fire flag, so every call changes Fire. Setting Success or Failed
 * to true raises OnAuthentication, and handlers read those two flags to learn the result.
 */
using System;

using Xamarin.Forms;

using beldeLin.Styles;

namespace beldeLin.Controls
{
    public class FiresTocuhIDAuthentication : Button
    {
        public static BindableProperty FireProperty = BindableProperty.Create<FiresTocuhIDAuthentication, bool>(o => o.Fire, false, BindingMode.TwoWay);
        string _reason = "";
        bool _success = false;
        bool _failed = false;

        public FiresTocuhIDAuthentication()
        {
        }

        public bool Fire
        {
            get
            {
                return (bool)GetValue(FireProperty);
            }
            set
            {
                SetValue(FireProperty, value);
            }
        }

        /// <summary>
        /// Stores the translated text of the assigned key, not the key itself.
        /// </summary>
        public string Reason
        {
            get
            {
                return _reason;
            }
            set
            {
                _reason = Languages.Internationalization.Translate(value);
            }
        }

        public bool Success
        {
            get
            {
                return _success;
            }
            set
            {
                _success = value;
                // Only a true value raises the event, so the resets in Authenticate raise nothing.
                if (value == true)
                {
                    if (OnAuthentication != null)
                        OnAuthentication(this, null);
                }
            }
        }

        public bool Failed
        {
            get
            {
                return _failed;
            }
            set
            {
                _failed = value;
                if (value == true)
                {
                    if (OnAuthentication != null)
                        OnAuthentication(this, null);
                }
            }
        }

        public event EventHandler<EventArgs> OnAuthentication;

        public void Authenticate()
        {
            Failed = false;
            Success = false;

            // Toggling rather than setting true makes every call a change, even when nothing reset
            // Fire since the previous call.
            Fire = !Fire;
        }
    }

}
