// Stand-in for Mono.Android's Android.Widget.PopupMenu: a small menu shown next to a view. Here
// Show puts the menu's items on the device's screen over the activity, where the device taps
// one (MenuItemClick, then DismissEvent) or closes it with back (DismissEvent).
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

        public IMenu Menu
        {
            get { return menu; }
        }

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public event EventHandler<DismissEventArgs> DismissEvent;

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
            // The anchor only picks the owning activity in this stub; unlike Android, the menu is
            // not placed next to the anchor view.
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
}
