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
        void Cancel();

        void Dismiss();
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

        internal bool Cancelable { get; private set; } = true;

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
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            if (!IsShowing)
            {
                return;
            }
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        public void Hide()
        {
            Dismiss();
        }

        public void SetCancelable(bool flag)
        {
            Cancelable = flag;
        }

        public void SetCanceledOnTouchOutside(bool cancel)
        {
        }

        public virtual void SetTitle(string title)
        {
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

        internal string[] Items { get; private set; }

        internal EventHandler<DialogClickEventArgs> ItemHandler { get; private set; }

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

        public override void SetTitle(string title)
        {
            Title = title;
        }

        public void SetMessage(string message)
        {
            Message = message;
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

        internal void ChooseItem(int index)
        {
            try
            {
                ItemHandler?.Invoke(this, new DialogClickEventArgs(index));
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
            bool cancelable = true;
            string[] items;
            EventHandler<DialogClickEventArgs> itemHandler;
            EventHandler cancelHandler;
            EventHandler dismissHandler;
            readonly List<Choice> buttons = new List<Choice>();

            public Builder(Context context)
            {
                this.context = context;
            }

            public Builder(Context context, int themeResId) : this(context)
            {
            }

            public Context Context
            {
                get { return context; }
            }

            public Builder SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetTitle(int titleId)
            {
                return SetTitle(context.Resources.GetString(titleId));
            }

            public Builder SetTitle(Java.Lang.ICharSequence title)
            {
                return SetTitle(title == null ? null : title.ToString());
            }

            public Builder SetMessage(string message)
            {
                this.message = message;
                return this;
            }

            public Builder SetMessage(int messageId)
            {
                return SetMessage(context.Resources.GetString(messageId));
            }

            public Builder SetMessage(Java.Lang.ICharSequence message)
            {
                return SetMessage(message == null ? null : message.ToString());
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return Button(DialogButtonType.Positive, text, handler);
            }

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                return Button(DialogButtonType.Positive, context.Resources.GetString(textId), handler);
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return Button(DialogButtonType.Negative, text, handler);
            }

            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                return Button(DialogButtonType.Negative, context.Resources.GetString(textId), handler);
            }

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return Button(DialogButtonType.Neutral, text, handler);
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                this.items = items;
                itemHandler = handler;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                this.cancelable = cancelable;
                return this;
            }

            public Builder SetOnCancelListener(EventHandler handler)
            {
                cancelHandler = handler;
                return this;
            }

            public Builder SetOnDismissListener(EventHandler handler)
            {
                dismissHandler = handler;
                return this;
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
                dialog.Items = items;
                dialog.ItemHandler = itemHandler;
                dialog.SetCancelable(cancelable);
                foreach (Choice choice in buttons)
                {
                    dialog.SetButton(choice.Which, choice.Text, choice.Handler);
                }
                if (cancelHandler != null)
                {
                    dialog.CancelEvent += cancelHandler;
                }
                if (dismissHandler != null)
                {
                    dialog.DismissEvent += dismissHandler;
                }
                return dialog;
            }

            public AlertDialog Show()
            {
                AlertDialog dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}
