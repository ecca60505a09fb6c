// Stand-in for Mono.Android's Android.Views.IMenu and IMenuItem: the items of a menu (as a
// PopupMenu shows), each with its ids, order and title.
using System.Collections.Generic;
using System.Linq;

namespace Android.Views
{
    public interface IMenu : Android.Runtime.IJavaObject
    {
        IMenuItem Add(string title);

        IMenuItem Add(Java.Lang.ICharSequence title);

        IMenuItem Add(int titleRes);

        IMenuItem Add(int groupId, int itemId, int order, string title);

        IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title);

        IMenuItem FindItem(int id);

        IMenuItem GetItem(int index);

        int Size();

        void Clear();

        void RemoveItem(int id);

        bool HasVisibleItems { get; }
    }

    public interface IMenuItem : Android.Runtime.IJavaObject
    {
        int ItemId { get; }

        int GroupId { get; }

        int Order { get; }

        Java.Lang.ICharSequence TitleFormatted { get; }

        bool IsVisible { get; }

        bool IsEnabled { get; }

        IMenuItem SetTitle(string title);

        IMenuItem SetVisible(bool visible);

        IMenuItem SetEnabled(bool enabled);
    }

    public static class IMenuItemExtensions
    {
        public static IMenuItem SetTitle(this IMenuItem item, Java.Lang.ICharSequence title)
        {
            return item.SetTitle(title == null ? null : title.ToString());
        }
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

        public IMenuItem Add(Java.Lang.ICharSequence title)
        {
            return Add(0, 0, 0, title == null ? null : title.ToString());
        }

        public IMenuItem Add(int titleRes)
        {
            return Add(0, 0, 0, AppResources.Resources.GetString(titleRes));
        }

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(groupId, itemId, order, title);
            items.Add(item);
            return item;
        }

        public IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title)
        {
            return Add(groupId, itemId, order, title == null ? null : title.ToString());
        }

        public IMenuItem FindItem(int id)
        {
            return items.FirstOrDefault(i => i.ItemId == id);
        }

        public IMenuItem GetItem(int index)
        {
            return items[index];
        }

        public int Size()
        {
            return items.Count;
        }

        public void Clear()
        {
            items.Clear();
        }

        public void RemoveItem(int id)
        {
            items.RemoveAll(i => i.ItemId == id);
        }

        public bool HasVisibleItems
        {
            get { return items.Any(i => i.IsVisible); }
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

        public bool IsVisible { get; private set; }

        public bool IsEnabled { get; private set; }

        public IMenuItem SetTitle(string value)
        {
            title = value ?? string.Empty;
            return this;
        }

        public IMenuItem SetVisible(bool visible)
        {
            IsVisible = visible;
            return this;
        }

        public IMenuItem SetEnabled(bool enabled)
        {
            IsEnabled = enabled;
            return this;
        }

        public override string ToString()
        {
            return title;
        }
    }
}
