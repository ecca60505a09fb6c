// Stand-in for Mono.Android's Android.Widget.PopupMenu and Toast: a small menu shown next to a
// view, and a short message at the bottom of the screen. Here Show puts the menu's items on the
// device's screen over the activity, where the device taps one (MenuItemClick, then
// DismissEvent) or closes it with back (DismissEvent); a toast is printed by the device.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using AndroidStandIn;

namespace Android.Widget
{
    public class PopupMenu : Java.Lang.Object
    {
        readonly Context context;
        readonly View anchor;
        readonly AndroidStandIn.Menu menu = new AndroidStandIn.Menu();
        Shown shown;

        public PopupMenu(Context context, View anchor)
        {
            this.context = context;
            this.anchor = anchor;
        }

        public PopupMenu(Context context, View anchor, GravityFlags gravity) : this(context, anchor)
        {
        }

        public IMenu Menu
        {
            get { return menu; }
        }

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public event EventHandler<DismissEventArgs> DismissEvent;

        public void Inflate(int menuRes)
        {
            var name = AppResources.GetName(menuRes);
            System.Xml.Linq.XDocument document = name == null ? null : AppResources.LoadXml("Resources/menu/" + name.Value.Value + ".xml");
            if (document == null || document.Root == null)
            {
                throw new Android.Content.Res.Resources.NotFoundException("Menu resource ID #0x" + menuRes.ToString("x"));
            }
            foreach (System.Xml.Linq.XElement item in document.Root.Elements().Where(e => e.Name.LocalName == "item"))
            {
                string id = (string)item.Attribute(AppResources.AndroidNs + "id");
                var reference = AppResources.ParseReference(id);
                int itemId = reference == null ? 0 : AppResources.GetOrMakeId(reference.Value.Value);
                string title = AppResources.ResolveText((string)item.Attribute(AppResources.AndroidNs + "title") ?? string.Empty);
                menu.Add(0, itemId, 0, title);
            }
        }

        public void Show()
        {
            if (shown != null)
            {
                return;
            }
            shown = new Shown(this) { Owner = OwnerActivity() };
            DeviceDialogs.Show(shown);
        }

        public void Dismiss()
        {
            if (shown == null)
            {
                return;
            }
            DeviceDialogs.Remove(shown);
            shown = null;
            DismissEvent?.Invoke(this, new DismissEventArgs(this));
        }

        Activity OwnerActivity()
        {
            Context c = anchor == null ? context : anchor.Context;
            return c as Activity ?? context as Activity ?? ActivityStack.Top;
        }

        void Choose(int index)
        {
            IReadOnlyList<AndroidStandIn.MenuItem> items = menu.Items;
            if (index < 0 || index >= items.Count)
            {
                return;
            }
            AndroidStandIn.MenuItem item = items[index];
            MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(true, item));
            Dismiss();
        }

        sealed class Shown : DeviceDialog
        {
            readonly PopupMenu popup;

            public Shown(PopupMenu popup)
            {
                this.popup = popup;
            }

            public override string Kind
            {
                get { return "menu"; }
            }

            public override string Title
            {
                get { return null; }
            }

            public override string Message
            {
                get { return null; }
            }

            public override IList<string> Choices
            {
                get { return popup.menu.Items.Select(i => i.ToString()).ToList(); }
            }

            public override void Choose(int index)
            {
                popup.Choose(index);
            }

            public override void Back()
            {
                popup.Dismiss();
            }
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }

            public IMenuItem Item { get; private set; }
        }

        public class DismissEventArgs : EventArgs
        {
            public DismissEventArgs(PopupMenu menu)
            {
                Menu = menu;
            }

            public PopupMenu Menu { get; private set; }
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public static Toast MakeText(Context context, int resId, ToastLength duration)
        {
            return new Toast(context.Resources.GetString(resId));
        }

        public void Show()
        {
            DeviceOutbox.Add("toast: \"" + DeviceText.OneLine(text) + "\"");
        }
    }
}
