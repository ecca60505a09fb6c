// Stand-in for Mono.Android's Android.App.Dialog, AlertDialog (with its Builder),
// IDialogInterface, DialogClickEventArgs and DialogButtonType: a window over the activity asking
// the person something. Here showing a dialog puts it on the device's screen over its activity
// (AndroidStandIn.DeviceDialogs); the device taps its buttons or cancels it with back.
using System;
using System.Collections.Generic;
using Android.Content;
using AndroidStandIn;

namespace Android.Content
{
    public interface IDialogInterface : Android.Runtime.IJavaObject
    {
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; private set; }
    }
}

namespace Android.App
{
    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; private set; }

        public bool IsShowing { get; private set; }

        public event EventHandler DismissEvent;

        public event EventHandler CancelEvent;

        public virtual void Show()
        {
            if (IsShowing)
            {
                return;
            }
            IsShowing = true;
            DeviceDialogs.Show(this);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            DeviceDialogs.Remove(this);
            // The dismiss handlers run here before Dismiss returns, while Android posts its
            // dismiss message to the dialog's handler, so there they run later from the main
            // thread's message loop.
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            // A dialog that is not showing returns here with no cancel handlers run, while
            // Android's Cancel still sends its cancel message, if one is set and not sent before,
            // and then dismisses.
            if (!IsShowing)
            {
                return;
            }
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }
    }

    public class AlertDialog : Dialog
    {
        readonly List<Choice> buttons = new List<Choice>();

        protected internal AlertDialog(Context context) : base(context)
        {
        }

        public string Title { get; private set; }

        public string Message { get; private set; }

        // The buttons in the order Android shows them: negative, neutral, positive.
        internal IList<Choice> Buttons
        {
            get
            {
                var ordered = new List<Choice>();
                foreach (int which in new[] { (int)DialogButtonType.Negative, (int)DialogButtonType.Neutral, (int)DialogButtonType.Positive })
                {
                    ordered.AddRange(buttons.FindAll(b => b.Which == which));
                }
                return ordered;
            }
        }

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            buttons.RemoveAll(b => b.Which == whichButton);
            buttons.Add(new Choice { Which = whichButton, Text = text, Handler = handler });
        }

        // The device taps a button: its handler runs and the dialog closes.
        internal void Choose(Choice choice)
        {
            try
            {
                choice.Handler?.Invoke(this, new DialogClickEventArgs(choice.Which));
            }
            finally
            {
                Dismiss();
            }
        }

        internal sealed class Choice
        {
            public int Which;
            public string Text;
            public EventHandler<DialogClickEventArgs> Handler;
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            string title;
            string message;
            readonly List<Choice> buttons = new List<Choice>();

            public Builder(Context context)
            {
                this.context = context;
            }

            public Builder SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                this.message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return Button(DialogButtonType.Positive, text, handler);
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return Button(DialogButtonType.Negative, text, handler);
            }

            Builder Button(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                buttons.RemoveAll(b => b.Which == (int)which);
                buttons.Add(new Choice { Which = (int)which, Text = text, Handler = handler });
                return this;
            }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(context);
                dialog.Title = title;
                dialog.Message = message;
                foreach (Choice choice in buttons)
                {
                    dialog.SetButton(choice.Which, choice.Text, choice.Handler);
                }
                return dialog;
            }
        }
    }
}
