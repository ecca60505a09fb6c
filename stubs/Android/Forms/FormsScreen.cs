// Stand-in plumbing for the Forms platform of Xamarin.Forms.Platform.Android (its Platform
// class): what the Forms application shows and what happens to it each frame. It keeps the main
// page and the modal pages (the application's modal navigation goes here), turns the Forms
// alerts, action sheets and prompts into dialogs on the device's screen, and each frame, for the
// pages on screen (the top modal page or the main page, down through navigation, tabbed and
// flyout pages, and the popup pages): marks their elements as rendered, makes the app's
// registered renderers for elements that came on screen and disposes those of elements that
// left, completes scroll requests, keeps carousels within their items, lays the pages out in the
// screen's size, and sends Appearing and Disappearing to pages that came and went.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using FormsApplication = Xamarin.Forms.Application;

namespace AndroidStandIn
{
    public static class FormsScreen
    {
        static readonly object subscriber = new object();
        static readonly List<Page> modals = new List<Page>();
        static readonly ModalNavigation navigation = new ModalNavigation();
        static readonly Dictionary<VisualElement, IVisualElementRenderer> renderers = new Dictionary<VisualElement, IVisualElementRenderer>();
        static readonly ConditionalWeakTable<Element, object> hooked = new ConditionalWeakTable<Element, object>();
        static readonly ConditionalWeakTable<Cell, object> appearedCells = new ConditionalWeakTable<Cell, object>();
        static readonly HashSet<Page> busyPages = new HashSet<Page>();
        static List<Page> displayed = new List<Page>();
        static FormsApplication application;
        static Activity activity;
        static Page mainPage;
        static BindablePropertyKey isFocusedKey;
        static VisualElement focusedElement;
        static bool subscribed;
        static bool framing;
        static bool frameAgain;

        public static FormsApplication Application
        {
            get { return application; }
        }

        public static IReadOnlyList<Page> ModalStack
        {
            get { return modals.ToList(); }
        }

        // The page shown over the others: the top modal page, else the main page.
        public static Page TopPage
        {
            get { return modals.Count > 0 ? modals[modals.Count - 1] : mainPage; }
        }

        /// <summary>
        /// Busy pages are only recorded in this stub. Xamarin.Forms on Android also shows a
        /// progress indicator while a page is busy.
        /// </summary>
        public static bool IsBusy(Page page)
        {
            return busyPages.Contains(page);
        }

        internal static void Initialize()
        {
            if (!subscribed)
            {
                subscribed = true;
                MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, arguments) => ShowDialog(new FormsAlert(arguments)));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, arguments) => ShowDialog(new FormsActionSheet(arguments)));
                MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (page, arguments) => ShowDialog(new FormsPrompt(arguments)));
                MessagingCenter.Subscribe<Page, bool>(subscriber, Page.BusySetSignalName, (page, busy) =>
                {
                    if (busy)
                    {
                        busyPages.Add(page);
                    }
                    else
                    {
                        busyPages.Remove(page);
                    }
                });
                ViewTree.FrameWork += Frame;
            }
        }

        internal static void Load(Activity host, FormsApplication app)
        {
            if (application != null && application != app)
            {
                application.DescendantAdded -= OnDescendantAdded;
            }
            activity = host;
            application = app;
            app.DescendantAdded += OnDescendantAdded;
            SetMainPage(app.MainPage);
        }

        internal static void SetMainPage(Page page)
        {
            mainPage = page;
            modals.Clear();
            if (application != null)
            {
                application.NavigationProxy.Inner = navigation;
            }
            if (page != null)
            {
                HookTree(page);
            }
            Frame();
        }

        internal static void Unload()
        {
            foreach (VisualElement element in renderers.Keys.ToList())
            {
                DropRenderer(element);
            }
            if (application != null)
            {
                application.DescendantAdded -= OnDescendantAdded;
            }
            application = null;
            mainPage = null;
            modals.Clear();
            displayed = new List<Page>();
        }

        // Forgets everything, for a new start of the device.
        public static void Reset()
        {
            Unload();
            activity = null;
            focusedElement = null;
            busyPages.Clear();
            if (subscribed)
            {
                subscribed = false;
                MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName);
                MessagingCenter.Unsubscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName);
                MessagingCenter.Unsubscribe<Page, bool>(subscriber, Page.BusySetSignalName);
                ViewTree.FrameWork -= Frame;
            }
        }

        // The back button as the Forms platform hands it on: to the top page; an unhandled back
        // on a modal page pops it.
        public static bool SendBackButtonPressed()
        {
            Page top = TopPage;
            if (top == null)
            {
                return false;
            }
            if (top.SendBackButtonPressed())
            {
                return true;
            }
            if (modals.Count > 0 && application != null)
            {
                application.NavigationProxy.PopModalAsync(false);
                return true;
            }
            return false;
        }

        // The renderer made for the element, or null.
        public static IVisualElementRenderer RendererFor(VisualElement element)
        {
            IVisualElementRenderer renderer;
            return element != null && renderers.TryGetValue(element, out renderer) ? renderer : null;
        }

        // The native views an app renderer shows for the element in place of it (the renderer
        // holding native child views the app made), or null.
        public static AView NativeViewFor(VisualElement element)
        {
            IVisualElementRenderer renderer = RendererFor(element);
            var group = renderer == null ? null : renderer.View as Android.Views.ViewGroup;
            if (group == null || group.ChildCount == 0 || Mirrors(renderer))
            {
                return null;
            }
            return group;
        }

        // The native view of the element's renderer that takes taps (the control or the renderer
        // with click or long-click listeners), or null.
        public static AView NativeTapTargetFor(VisualElement element)
        {
            IVisualElementRenderer renderer = RendererFor(element);
            if (renderer == null)
            {
                return null;
            }
            AView view = renderer.View;
            var group = view as Android.Views.ViewGroup;
            if (group != null && group.ChildCount == 1 && (NativeViews.TakesTaps(group.GetChildAt(0))))
            {
                return group.GetChildAt(0);
            }
            return NativeViews.TakesTaps(view) ? view : null;
        }

        static bool Mirrors(IVisualElementRenderer renderer)
        {
            var mirroring = renderer as IMirroringRenderer;
            return mirroring != null && mirroring.MirrorsElement;
        }

        // How an image source is shown: a file name, a URI, or the kind of source.
        public static string DescribeSource(ImageSource source)
        {
            var file = source as FileImageSource;
            if (file != null)
            {
                return file.File;
            }
            var uri = source as UriImageSource;
            if (uri != null)
            {
                return uri.Uri == null ? "(no uri)" : uri.Uri.ToString();
            }
            var font = source as FontImageSource;
            if (font != null)
            {
                return "glyph " + font.Glyph;
            }
            if (source is StreamImageSource)
            {
                return "(picture from a stream)";
            }
            return source == null ? null : "(" + source.GetType().Name + ")";
        }

        static void ShowDialog(DeviceDialog dialog)
        {
            dialog.Owner = activity;
            DeviceDialogs.Show(dialog);
        }

        static void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            Hook(e.Element);
        }

        static void HookTree(Element element)
        {
            Hook(element);
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                HookTree(child);
            }
        }

        // Elements get their focus requests answered, as the platform's views do (a picker, date
        // picker or time picker that gets the focus opens its dialog), scroll views get their
        // scroll requests carried out, carousels their new items, and navigation pages show their
        // new page at once.
        static void Hook(Element element)
        {
            var visual = element as VisualElement;
            if (visual == null)
            {
                return;
            }
            object marker;
            if (hooked.TryGetValue(visual, out marker))
            {
                return;
            }
            hooked.Add(visual, new object());
            visual.FocusChangeRequested += OnFocusChangeRequested;
            var scroll = visual as ScrollView;
            if (scroll != null)
            {
                ((IScrollViewController)scroll).ScrollToRequested += OnScrollToRequested;
            }
            var carousel = visual as CarouselView;
            if (carousel != null)
            {
                carousel.PropertyChanged += OnCarouselChanged;
            }
            var navigationPage = visual as NavigationPage;
            if (navigationPage != null)
            {
                navigationPage.Pushed += OnNavigated;
                navigationPage.Popped += OnNavigated;
                navigationPage.PoppedToRoot += OnNavigated;
            }
        }

        // A navigation page's new page comes on screen (and appears) before its push or pop
        // completes, as the platform's page transition shows it before the navigation task ends.
        static void OnNavigated(object sender, NavigationEventArgs e)
        {
            Frame();
        }

        static void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            var element = (VisualElement)sender;
            e.Result = true;
            if (e.Focus)
            {
                SetFocus(element, true);
                var picker = element as Picker;
                var date = element as DatePicker;
                var time = element as TimePicker;
                if (picker != null)
                {
                    ShowDialog(new PickerDialog(picker));
                }
                else if (date != null)
                {
                    ShowDialog(new DateDialog(date));
                }
                else if (time != null)
                {
                    ShowDialog(new TimeDialog(time));
                }
            }
            else
            {
                SetFocus(element, false);
                foreach (DeviceDialog dialog in DeviceDialogs.Shown.OfType<FocusDialog>().Where(d => d.Element == element).ToList())
                {
                    DeviceDialogs.Remove(dialog);
                }
            }
        }

        // Gives the element the focus (taking it from the one that had it) or takes it away, as
        // a tap into a field and leaving it do.
        public static void SetFocus(VisualElement element, bool focused)
        {
            if (focused)
            {
                if (focusedElement != null && focusedElement != element && focusedElement.IsFocused)
                {
                    SetIsFocused(focusedElement, false);
                }
                focusedElement = element;
                if (!element.IsFocused)
                {
                    SetIsFocused(element, true);
                }
            }
            else
            {
                if (focusedElement == element)
                {
                    focusedElement = null;
                }
                if (element.IsFocused)
                {
                    SetIsFocused(element, false);
                }
            }
        }

        static void SetIsFocused(VisualElement element, bool value)
        {
            if (isFocusedKey == null)
            {
                isFocusedKey = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
            }
            ((IElementController)element).SetValueFromRenderer(isFocusedKey, value);
        }

        static void OnScrollToRequested(object sender, ScrollToRequestedEventArgs e)
        {
            var scroll = (ScrollView)sender;
            var controller = (IScrollViewController)scroll;
            double x;
            double y;
            if (e.Mode == ScrollToMode.Element && e.Element is VisualElement)
            {
                Point point = controller.GetScrollPositionForElement((VisualElement)e.Element, e.Position);
                x = point.X;
                y = point.Y;
            }
            else
            {
                x = e.ScrollX;
                y = e.ScrollY;
            }
            // The request's ShouldAnimate is not read. The scroll view lands on the clamped
            // position in one step and then reports ScrollFinished, and this is posted to the main
            // loop when there is one. Xamarin.Forms' Android scroll view renderer animates the
            // scroll when asked to.
            MainLoop loop = MainLoop.Current;
            Action scrolled = () =>
            {
                double maxX = Math.Max(0, scroll.ContentSize.Width - scroll.Width);
                double maxY = Math.Max(0, scroll.ContentSize.Height - scroll.Height);
                controller.SetScrolledPosition(Math.Max(0, Math.Min(x, maxX)), Math.Max(0, Math.Min(y, maxY)));
                controller.SendScrollFinished();
            };
            if (loop == null)
            {
                scrolled();
            }
            else
            {
                loop.Post(scrolled);
            }
        }

        // A carousel given new items keeps its position within them.
        static void OnCarouselChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ItemsView.ItemsSourceProperty.PropertyName)
            {
                MoveCarousel((CarouselView)sender, ((CarouselView)sender).Position);
            }
        }

        // Moves a carousel to the item at the position (kept within its items), as the platform's
        // carousel does: its Position, then its CurrentItem.
        public static void MoveCarousel(CarouselView carousel, int position)
        {
            List<object> items = carousel.ItemsSource == null ? new List<object>() : carousel.ItemsSource.Cast<object>().ToList();
            position = Math.Max(0, Math.Min(position, items.Count - 1));
            ((IElementController)carousel).SetValueFromRenderer(CarouselView.PositionProperty, position);
            ((IElementController)carousel).SetValueFromRenderer(CarouselView.CurrentItemProperty, items.Count == 0 ? null : items[position]);
        }

        // The device's scroll of a scroll view to its end.
        public static Task ScrollToEnd(ScrollView scroll)
        {
            Hook(scroll);
            double x = scroll.Orientation == ScrollOrientation.Horizontal ? Math.Max(0, scroll.ContentSize.Width - scroll.Width) : scroll.ScrollX;
            double y = scroll.Orientation == ScrollOrientation.Horizontal ? scroll.ScrollY : Math.Max(0, scroll.ContentSize.Height - scroll.Height);
            return scroll.ScrollToAsync(x, y, true);
        }

        // One frame of the Forms platform, on the main thread.
        internal static void Frame()
        {
            if (application == null)
            {
                return;
            }
            if (framing)
            {
                frameAgain = true;
                return;
            }
            framing = true;
            try
            {
                do
                {
                    frameAgain = false;
                    FrameOnce();
                }
                while (frameAgain);
            }
            finally
            {
                framing = false;
            }
        }

        static void FrameOnce()
        {
            Page top = TopPage;
            var pages = new List<Page>();
            if (top != null)
            {
                CollectPages(top, pages);
            }

            var visible = new List<VisualElement>();
            if (top != null)
            {
                CollectVisible(top, visible);
            }
            IReadOnlyList<Rg.Plugins.Popup.Pages.PopupPage> popups = PopupNavigation.PopupStack.ToList();
            foreach (Rg.Plugins.Popup.Pages.PopupPage popup in popups)
            {
                CollectVisible(popup, visible);
            }

            bool newlyEnabled = false;
            foreach (VisualElement element in visible)
            {
                Hook(element);
                if (!element.IsPlatformEnabled)
                {
                    Safely(() => element.IsPlatformEnabled = true);
                    newlyEnabled = true;
                }
            }

            // Renderers are made at once; they are attached, and pages appear, once the activity's
            // window is on screen (after its first OnResume), as on Android.
            bool attached = activity != null && activity.WindowIfCreated != null && activity.WindowIfCreated.DecorView.IsAttachedToWindow;
            var shown = new HashSet<VisualElement>(visible);
            foreach (VisualElement element in visible)
            {
                EnsureRenderer(element);
                if (attached)
                {
                    IVisualElementRenderer renderer;
                    if (renderers.TryGetValue(element, out renderer) && !renderer.View.IsAttachedToWindow)
                    {
                        Safely(() => renderer.View.DispatchAttachedToWindow());
                    }
                }
            }
            foreach (VisualElement element in renderers.Keys.Where(e => !shown.Contains(e)).ToList())
            {
                DropRenderer(element);
            }

            var screen = new Rectangle(0, 0, Phone.WidthDp, Phone.HeightDp);
            if (top != null)
            {
                LayoutPage(top, screen, newlyEnabled);
            }
            foreach (Rg.Plugins.Popup.Pages.PopupPage popup in popups)
            {
                LayoutPage(popup, screen, newlyEnabled);
            }

            if (!attached)
            {
                return;
            }
            List<Page> before = displayed;
            displayed = pages;
            for (int i = before.Count - 1; i >= 0; i--)
            {
                Page page = before[i];
                if (!pages.Contains(page))
                {
                    Safely(page.SendDisappearing);
                }
            }
            foreach (Page page in pages)
            {
                if (!before.Contains(page))
                {
                    Safely(page.SendAppearing);
                }
            }

            foreach (KeyValuePair<VisualElement, IVisualElementRenderer> pair in renderers.ToList())
            {
                int width = pair.Key.Width > 0 ? (int)Math.Round(pair.Key.Width * Phone.Density) : Phone.WidthPixels;
                int height = pair.Key.Height > 0 ? (int)Math.Round(pair.Key.Height * Phone.Density) : (int)Math.Round(48 * Phone.Density);
                Safely(() => ViewTree.LayoutRoot(pair.Value.View, width, height));
            }
        }

        // The page and the pages it shows: a navigation or tabbed page's current page, a flyout
        // page's flyout (in its drawer) and detail.
        static void CollectPages(Page page, List<Page> pages)
        {
            pages.Add(page);
            foreach (Page child in FormsTree.Children(page).OfType<Page>())
            {
                CollectPages(child, pages);
            }
        }

        static void CollectVisible(Element element, List<VisualElement> visible)
        {
            var cell = element as Cell;
            var list = cell == null ? null : cell.Parent as ListView;
            object appeared;
            if (list != null && !appearedCells.TryGetValue(cell, out appeared))
            {
                appearedCells.Add(cell, new object());
                Safely(() => ((IListViewController)list).SendCellAppearing(cell));
            }
            var visual = element as VisualElement;
            if (visual != null)
            {
                if (!visual.IsVisible)
                {
                    return;
                }
                visible.Add(visual);
            }
            IEnumerable<Element> children;
            try
            {
                children = FormsTree.Children(element).ToList();
            }
            catch (Exception e)
            {
                DeviceOutbox.Add(DeviceErrors.Describe(e));
                return;
            }
            foreach (Element child in children)
            {
                CollectVisible(child, visible);
            }
        }

        static void LayoutPage(Page page, Rectangle screen, bool force)
        {
            var flyout = page as FlyoutPage;
            if (flyout != null)
            {
                var controller = (IFlyoutPageController)flyout;
                double flyoutWidth = Math.Min(screen.Width - 56, 320);
                // A flyout split on a tablet has the detail beside it.
                controller.DetailBounds = flyout.ShouldShowSplitMode ? new Rectangle(flyoutWidth, 0, screen.Width - flyoutWidth, screen.Height) : screen;
                controller.FlyoutBounds = new Rectangle(0, 0, flyoutWidth, screen.Height);
            }
            Safely(() =>
            {
                if (page.Bounds != screen)
                {
                    page.Layout(screen);
                }
                else if (force)
                {
                    page.ForceLayout();
                }
            });
        }

        static void EnsureRenderer(VisualElement element)
        {
            if (renderers.ContainsKey(element))
            {
                return;
            }
            Type type;
            try
            {
                type = Registrar.Registered.GetHandlerTypeForObject(element);
            }
            catch (Exception)
            {
                return;
            }
            if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type) || type.IsAbstract)
            {
                return;
            }
            IVisualElementRenderer renderer;
            try
            {
                Context context = (Context)activity ?? global::Android.App.Application.Context;
                ConstructorInfo withContext = type.GetConstructor(new[] { typeof(Context) });
                renderer = (IVisualElementRenderer)(withContext != null ? withContext.Invoke(new object[] { context }) : Activator.CreateInstance(type));
            }
            catch (Exception e)
            {
                DeviceOutbox.Add(DeviceErrors.Describe(e));
                return;
            }
            renderers[element] = renderer;
            Safely(() => renderer.SetElement(element));
        }

        static void DropRenderer(VisualElement element)
        {
            IVisualElementRenderer renderer;
            if (!renderers.TryGetValue(element, out renderer))
            {
                return;
            }
            renderers.Remove(element);
            Safely(() => renderer.View.DispatchDetachedFromWindow());
            Safely(renderer.Dispose);
        }

        static void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                DeviceOutbox.Add(DeviceErrors.Describe(e));
            }
        }

        // The application's modal navigation, as the platform keeps it.
        sealed class ModalNavigation : INavigation
        {
            public IReadOnlyList<Page> ModalStack
            {
                get { return modals.ToList(); }
            }

            public IReadOnlyList<Page> NavigationStack
            {
                get { return new List<Page>(); }
            }

            public Task PushModalAsync(Page page)
            {
                return PushModalAsync(page, true);
            }

            /// <summary>
            /// The animated argument is ignored and the task returned is already complete, so the
            /// page is on top and framed before the caller resumes. Xamarin.Forms on Android
            /// animates a modal page in when animated is true.
            /// </summary>
            public Task PushModalAsync(Page page, bool animated)
            {
                modals.Add(page);
                HookTree(page);
                Frame();
                return Task.CompletedTask;
            }

            public Task<Page> PopModalAsync()
            {
                return PopModalAsync(true);
            }

            /// <summary>
            /// The animated argument is ignored here as well, and the popped page comes back in a
            /// completed task. Xamarin.Forms on Android animates the page out when animated is
            /// true.
            /// </summary>
            public Task<Page> PopModalAsync(bool animated)
            {
                if (modals.Count == 0)
                {
                    throw new InvalidOperationException("PopModalAsync failed because there is no modal page to pop");
                }
                Page page = modals[modals.Count - 1];
                modals.RemoveAt(modals.Count - 1);
                Frame();
                return Task.FromResult(page);
            }

            public void InsertPageBefore(Page page, Page before)
            {
                throw new InvalidOperationException("InsertPageBefore is not supported globally on Android, please use a NavigationPage.");
            }

            public Task<Page> PopAsync()
            {
                return PopAsync(true);
            }

            public Task<Page> PopAsync(bool animated)
            {
                throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
            }

            public Task PopToRootAsync()
            {
                return PopToRootAsync(true);
            }

            public Task PopToRootAsync(bool animated)
            {
                throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");
            }

            public Task PushAsync(Page page)
            {
                return PushAsync(page, true);
            }

            public Task PushAsync(Page page, bool animated)
            {
                throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
            }

            public void RemovePage(Page page)
            {
                throw new InvalidOperationException("RemovePage is not supported globally on Android, please use a NavigationPage.");
            }
        }

        // A dialog a focused element opens; it closes when the element loses the focus.
        abstract class FocusDialog : DeviceDialog
        {
            protected FocusDialog(VisualElement element)
            {
                Element = element;
            }

            public VisualElement Element { get; private set; }

            public override string Message
            {
                get { return null; }
            }

            public override void Back()
            {
                Close();
            }

            protected void Close()
            {
                DeviceDialogs.Remove(this);
                SetFocus(Element, false);
            }
        }

        // A picker's list: choosing an item selects it; Cancel leaves the selection.
        sealed class PickerDialog : FocusDialog
        {
            readonly Picker picker;

            public PickerDialog(Picker picker) : base(picker)
            {
                this.picker = picker;
            }

            public override string Kind
            {
                get { return "picker"; }
            }

            public override string Title
            {
                get { return picker.Title; }
            }

            public override IList<string> Choices
            {
                get
                {
                    var choices = new List<string>(picker.Items);
                    choices.Add("Cancel");
                    return choices;
                }
            }

            public override void Choose(int index)
            {
                if (index < picker.Items.Count)
                {
                    ((IElementController)picker).SetValueFromRenderer(Picker.SelectedIndexProperty, index);
                }
                Close();
            }
        }

        // A date picker's calendar: the date is typed as yyyy-mm-dd and taken with OK.
        sealed class DateDialog : FocusDialog
        {
            readonly DatePicker picker;
            string input;

            public DateDialog(DatePicker picker) : base(picker)
            {
                this.picker = picker;
                input = picker.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            }

            public override string Kind
            {
                get { return "date"; }
            }

            public override string Title
            {
                get { return null; }
            }

            public override string Input
            {
                get { return input; }
            }

            public override string Placeholder
            {
                get { return "yyyy-mm-dd"; }
            }

            public override void SetInput(string text)
            {
                input = text ?? string.Empty;
            }

            public override IList<string> Choices
            {
                get { return new List<string> { "Cancel", "OK" }; }
            }

            public override void Choose(int index)
            {
                DateTime date;
                if (index == 1 && DateTime.TryParseExact(input, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                {
                    ((IElementController)picker).SetValueFromRenderer(DatePicker.DateProperty, date);
                }
                Close();
            }
        }

        // A time picker's clock: the time is typed as hh:mm and taken with OK.
        sealed class TimeDialog : FocusDialog
        {
            readonly TimePicker picker;
            string input;

            public TimeDialog(TimePicker picker) : base(picker)
            {
                this.picker = picker;
                input = picker.Time.ToString(@"hh\:mm", System.Globalization.CultureInfo.InvariantCulture);
            }

            public override string Kind
            {
                get { return "time"; }
            }

            public override string Title
            {
                get { return null; }
            }

            public override string Input
            {
                get { return input; }
            }

            public override string Placeholder
            {
                get { return "hh:mm"; }
            }

            public override void SetInput(string text)
            {
                input = text ?? string.Empty;
            }

            public override IList<string> Choices
            {
                get { return new List<string> { "Cancel", "OK" }; }
            }

            public override void Choose(int index)
            {
                TimeSpan time;
                if (index == 1 && TimeSpan.TryParseExact(input, @"h\:mm", System.Globalization.CultureInfo.InvariantCulture, out time))
                {
                    ((IElementController)picker).SetValueFromRenderer(TimePicker.TimeProperty, time);
                }
                Close();
            }
        }

        sealed class FormsAlert : DeviceDialog
        {
            readonly AlertArguments arguments;

            public FormsAlert(AlertArguments arguments)
            {
                this.arguments = arguments;
            }

            public override string Kind
            {
                get { return "alert"; }
            }

            public override string Title
            {
                get { return arguments.Title; }
            }

            public override string Message
            {
                get { return arguments.Message; }
            }

            // Cancel then accept, as Android places the negative and positive buttons.
            public override IList<string> Choices
            {
                get
                {
                    var choices = new List<string>();
                    if (arguments.Cancel != null)
                    {
                        choices.Add(arguments.Cancel);
                    }
                    if (arguments.Accept != null)
                    {
                        choices.Add(arguments.Accept);
                    }
                    return choices;
                }
            }

            public override void Choose(int index)
            {
                DeviceDialogs.Remove(this);
                bool accept = arguments.Accept != null && (arguments.Cancel == null || index == 1);
                arguments.SetResult(accept);
            }

            public override void Back()
            {
                DeviceDialogs.Remove(this);
                arguments.SetResult(false);
            }
        }

        sealed class FormsActionSheet : DeviceDialog
        {
            readonly ActionSheetArguments arguments;

            public FormsActionSheet(ActionSheetArguments arguments)
            {
                this.arguments = arguments;
            }

            public override string Kind
            {
                get { return "action sheet"; }
            }

            public override string Title
            {
                get { return arguments.Title; }
            }

            public override string Message
            {
                get { return null; }
            }

            // The sheet's rows, then its destruction and cancel buttons.
            public override IList<string> Choices
            {
                get
                {
                    var choices = new List<string>(arguments.Buttons ?? Enumerable.Empty<string>());
                    if (arguments.Destruction != null)
                    {
                        choices.Add(arguments.Destruction);
                    }
                    if (arguments.Cancel != null)
                    {
                        choices.Add(arguments.Cancel);
                    }
                    return choices;
                }
            }

            public override void Choose(int index)
            {
                DeviceDialogs.Remove(this);
                arguments.SetResult(Choices[index]);
            }

            public override void Back()
            {
                DeviceDialogs.Remove(this);
                arguments.SetResult(null);
            }
        }

        sealed class FormsPrompt : DeviceDialog
        {
            readonly PromptArguments arguments;
            string input;

            public FormsPrompt(PromptArguments arguments)
            {
                this.arguments = arguments;
                input = arguments.InitialValue ?? string.Empty;
            }

            public override string Kind
            {
                get { return "prompt"; }
            }

            public override string Title
            {
                get { return arguments.Title; }
            }

            public override string Message
            {
                get { return arguments.Message; }
            }

            public override IList<string> Choices
            {
                get { return new List<string> { arguments.Cancel, arguments.Accept }; }
            }

            public override string Input
            {
                get { return input; }
            }

            public override string Placeholder
            {
                get { return arguments.Placeholder; }
            }

            public override void SetInput(string text)
            {
                input = text ?? string.Empty;
                if (arguments.MaxLength >= 0 && input.Length > arguments.MaxLength)
                {
                    input = input.Substring(0, arguments.MaxLength);
                }
            }

            public override void Choose(int index)
            {
                DeviceDialogs.Remove(this);
                arguments.SetResult(index == 1 ? input : null);
            }

            public override void Back()
            {
                DeviceDialogs.Remove(this);
                arguments.SetResult(null);
            }
        }
    }
}
