// Stand-in plumbing (no public Android API): what is shown over an activity and waits for the
// person: Android dialogs, pop-up menus, and the Forms alerts, action sheets and prompts. Each
// belongs to the activity whose window shows it; the device shows the last one of the top
// activity over its screen, taps one of its choices or cancels it with back.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace AndroidStandIn
{
    public abstract class DeviceDialog
    {
        // The activity whose window shows it.
        public Activity Owner { get; internal set; }

        // "alert", "action sheet", "prompt", "dialog" or "menu".
        public abstract string Kind { get; }

        public abstract string Title { get; }

        public abstract string Message { get; }

        // The choices in the order shown (buttons, sheet rows, menu items).
        public abstract IList<string> Choices { get; }

        public abstract void Choose(int index);

        // What the back button does to it.
        public abstract void Back();

        // A prompt's text field: null when the dialog has none.
        public virtual string Input
        {
            get { return null; }
        }

        public virtual string Placeholder
        {
            get { return null; }
        }

        public virtual void SetInput(string text)
        {
        }
    }

    public static class DeviceDialogs
    {
        static readonly List<DeviceDialog> shown = new List<DeviceDialog>();

        // The dialogs on screen, the latest last.
        public static IList<DeviceDialog> Shown
        {
            get
            {
                lock (shown)
                {
                    return shown.ToList();
                }
            }
        }

        // The dialog over the given activity, if any.
        public static DeviceDialog TopFor(Activity activity)
        {
            lock (shown)
            {
                return shown.LastOrDefault(d => d.Owner == activity);
            }
        }

        public static void Show(DeviceDialog dialog)
        {
            if (dialog.Owner == null)
            {
                dialog.Owner = ActivityStack.Top;
            }
            lock (shown)
            {
                shown.Add(dialog);
            }
        }

        public static void Remove(DeviceDialog dialog)
        {
            lock (shown)
            {
                shown.Remove(dialog);
            }
        }

        public static void Reset()
        {
            lock (shown)
            {
                shown.Clear();
            }
        }

        internal static void Show(Dialog dialog)
        {
            Show(new NativeDialog(dialog) { Owner = dialog.Context as Activity });
        }

        internal static void Remove(Dialog dialog)
        {
            lock (shown)
            {
                shown.RemoveAll(d => d is NativeDialog && ((NativeDialog)d).Dialog == dialog);
            }
        }

        sealed class NativeDialog : DeviceDialog
        {
            public NativeDialog(Dialog dialog)
            {
                Dialog = dialog;
            }

            public Dialog Dialog { get; private set; }

            AlertDialog Alert
            {
                get { return Dialog as AlertDialog; }
            }

            public override string Kind
            {
                get { return "dialog"; }
            }

            public override string Title
            {
                get { return Alert == null ? null : Alert.Title; }
            }

            public override string Message
            {
                get { return Alert == null ? null : Alert.Message; }
            }

            public override IList<string> Choices
            {
                get
                {
                    if (Alert == null)
                    {
                        return new List<string>();
                    }
                    return Alert.Buttons.Select(b => b.Text).ToList();
                }
            }

            public override void Choose(int index)
            {
                AlertDialog alert = Alert;
                if (alert == null)
                {
                    return;
                }
                alert.Choose(alert.Buttons[index]);
            }

            public override void Back()
            {
                Dialog.Cancel();
            }
        }
    }
}
