// Stand-in plumbing (no public API): which Forms elements are shown under an element, in screen
// order, as the Android renderers would lay them out: a page's content, a container page's
// current page (a flyout page's flyout and detail), a layout's children, a list view's header,
// the cells made from its items and its footer, a cell's view, a carousel's current item. The
// Forms platform makes renderers for these and the device prints them.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace AndroidStandIn
{
    public static class FormsTree
    {
        static readonly ConditionalWeakTable<CarouselView, Dictionary<object, View>> carouselViews = new ConditionalWeakTable<CarouselView, Dictionary<object, View>>();

        // The elements shown directly under the element (hidden ones included; callers check
        // IsVisible).
        public static IEnumerable<Element> Children(Element element)
        {
            var flyout = element as FlyoutPage;
            if (flyout != null)
            {
                var pages = new List<Element>();
                if (flyout.Flyout != null)
                {
                    pages.Add(flyout.Flyout);
                }
                if (flyout.Detail != null)
                {
                    pages.Add(flyout.Detail);
                }
                return pages;
            }
            var container = element as IPageContainer<Page>;
            if (container != null && !(element is ContentPage))
            {
                return container.CurrentPage == null ? Enumerable.Empty<Element>() : new Element[] { container.CurrentPage };
            }
            var list = element as ListView;
            if (list != null)
            {
                return ListChildren(list);
            }
            var carousel = element as CarouselView;
            if (carousel != null)
            {
                View current = CarouselItem(carousel);
                return current == null ? Enumerable.Empty<Element>() : new Element[] { current };
            }
            var viewCell = element as ViewCell;
            if (viewCell != null)
            {
                return viewCell.View == null ? Enumerable.Empty<Element>() : new Element[] { viewCell.View };
            }
            if (element is Cell)
            {
                return Enumerable.Empty<Element>();
            }
            return ((IElementController)element).LogicalChildren.ToList();
        }

        // The rows of a list view: the cells its templates make for its items.
        public static IList<Cell> Rows(ListView list)
        {
            var rows = new List<Cell>();
            ITemplatedItemsList<Cell> items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (int i = 0; i < items.Count; i++)
            {
                if (list.IsGroupingEnabled)
                {
                    ITemplatedItemsList<Cell> group = items.GetGroup(i);
                    rows.Add(group.HeaderContent);
                    for (int j = 0; j < group.Count; j++)
                    {
                        rows.Add(group[j]);
                    }
                }
                else
                {
                    rows.Add(items[i]);
                }
            }
            return rows;
        }

        // The place of a cell among Rows. A list that recycles its cells makes them again on each
        // call, so a cell is also known by its item.
        public static int RowIndex(ListView list, Cell cell)
        {
            return Rows(list).ToList().FindIndex(r => r == cell || (r != null && r.BindingContext != null && r.BindingContext == cell.BindingContext));
        }

        static IEnumerable<Element> ListChildren(ListView list)
        {
            var controller = (IListViewController)list;
            var children = new List<Element>();
            if (controller.HeaderElement != null)
            {
                children.Add(controller.HeaderElement);
            }
            children.AddRange(Rows(list).Where(c => c != null));
            if (controller.FooterElement != null)
            {
                children.Add(controller.FooterElement);
            }
            return children;
        }

        // The view of the carousel's current item, made once per item from its template.
        public static View CarouselItem(CarouselView carousel)
        {
            var items = carousel.ItemsSource as System.Collections.IEnumerable;
            if (items == null)
            {
                return null;
            }
            List<object> all = items.Cast<object>().ToList();
            if (all.Count == 0)
            {
                return null;
            }
            int position = System.Math.Max(0, System.Math.Min(carousel.Position, all.Count - 1));
            object item = all[position];
            if (item == null)
            {
                return null;
            }
            Dictionary<object, View> made = carouselViews.GetOrCreateValue(carousel);
            View view;
            if (!made.TryGetValue(item, out view))
            {
                DataTemplate template = carousel.ItemTemplate;
                var selector = template as DataTemplateSelector;
                if (selector != null)
                {
                    template = selector.SelectTemplate(item, carousel);
                }
                object content = template == null ? null : template.CreateContent();
                view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item.ToString() };
                view.BindingContext = item;
                view.Parent = carousel;
                made[item] = view;
            }
            return view;
        }
    }
}
