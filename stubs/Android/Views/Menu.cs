// Stand-in for Mono.Android's Android.Views.IMenu and IMenuItem: the items of a menu (as a
// PopupMenu shows), each with its ids, order and title.
using System.Collections.Generic;
using System.Linq;

namespace Android.Views
{
    public interface IMenu : Android.Runtime.IJavaObject
    {
        IMenuItem Add(string title);
    }

    public interface IMenuItem : Android.Runtime.IJavaObject
    {
        Java.Lang.ICharSequence TitleFormatted { get; }
    }
}

namespace AndroidStandIn
{
    using Android.Views;

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        readonly List<MenuItem> items = new List<MenuItem>();

        public IReadOnlyList<MenuItem> Items
        {
            get { return items.Where(i => i.IsVisible).OrderBy(i => i.Order).ToList(); }
        }

        public IMenuItem Add(string title)
        {
            return Add(0, 0, 0, title);
        }

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(groupId, itemId, order, title);
            items.Add(item);
            return item;
        }
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        string title;

        public MenuItem(int groupId, int itemId, int order, string title)
        {
            GroupId = groupId;
            ItemId = itemId;
            Order = order;
            this.title = title ?? string.Empty;
            IsVisible = true;
            IsEnabled = true;
        }

        public int ItemId { get; private set; }

        public int GroupId { get; private set; }

        public int Order { get; private set; }

        public Java.Lang.ICharSequence TitleFormatted
        {
            get { return new Java.Lang.String(title); }
        }

        /// <summary>
        /// Nothing can set this, so every item stays visible here; on Android SetVisible can hide
        /// an item.
        /// </summary>
        public bool IsVisible { get; private set; }

        public bool IsEnabled { get; private set; }

        public override string ToString()
        {
            return title;
        }
    }
}
