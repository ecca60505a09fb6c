// The device's screen: what the phone shows after a command, as numbered lines. The topmost
// popup page, else a native activity over the Forms one (its views), else the Forms modal page
// or main page down to the page shown (a flyout page's flyout when presented, else its detail;
// both, the flyout first, when a tablet shows them side by side; a navigation or tabbed page's
// current page); each visible element in tree order, numbered;
// and a dialog over the screen with its choices. Each number is a target the commands act on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using AndroidStandIn;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Device
{
    // One numbered thing on the screen.
    internal sealed class Target
    {
        public int Number;
        public Element Element;
        public AView Native;
        public DeviceDialog Dialog;
        public int Choice = -1;
        public ToolbarItem ToolbarItem;
        public Page Tab;
        public PopupPage PopupBackground;
    }

    internal sealed class Screen
    {
        public string Text;
        public List<Target> Targets = new List<Target>();
        public bool DialogOpen;

        public Target Find(int number)
        {
            return Targets.FirstOrDefault(t => t.Number == number);
        }
    }

    internal static class ScreenReader
    {
        // Reads the screen; on the main thread.
        public static Screen Read()
        {
            var builder = new Builder();
            Activity top = ActivityStack.Top;
            if (ActivityStack.AppClosed || top == null)
            {
                builder.Plain("(the app is closed)");
                return builder.Finish();
            }
            DeviceDialog dialog = DeviceDialogs.TopFor(top);
            builder.Numbered = dialog == null;
            if (ActivityStack.InBackground)
            {
                builder.Plain("(the app is in the background: resume brings it back)");
            }
            if (top == ActivityStack.FormsActivity && FormsScreen.Application != null)
            {
                ReadForms(builder);
            }
            else
            {
                ReadNative(top, builder);
            }
            if (dialog != null)
            {
                builder.Numbered = true;
                ReadDialog(dialog, builder);
            }
            Screen screen = builder.Finish();
            screen.DialogOpen = dialog != null;
            return screen;
        }

        static void ReadForms(Builder builder)
        {
            IReadOnlyList<PopupPage> popups = PopupNavigation.PopupStack;
            if (popups.Count > 0)
            {
                PopupPage popup = popups[popups.Count - 1];
                builder.Plain("== popup " + PageTitle(popup) + " ==");
                Walk(popup, builder, 0);
                if (popup.CloseWhenBackgroundIsClicked)
                {
                    builder.Add(new Target { PopupBackground = popup }, "outside the popup [tap]", 0);
                }
                return;
            }

            Page top = FormsScreen.TopPage;
            if (top == null)
            {
                builder.Plain("(no page)");
                return;
            }
            var chain = new List<Page> { top };
            var beside = new List<Page>();
            TabbedPage tabs = null;
            Page leaf = top;
            while (true)
            {
                var flyout = leaf as FlyoutPage;
                var navigation = leaf as NavigationPage;
                var tabbed = leaf as TabbedPage;
                var multi = leaf as IPageContainer<Page>;
                Page next;
                if (flyout != null && flyout.ShouldShowSplitMode)
                {
                    beside.Add(flyout.Flyout);
                    next = flyout.Detail;
                }
                else if (flyout != null)
                {
                    next = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                }
                else if (navigation != null)
                {
                    next = navigation.CurrentPage;
                }
                else if (tabbed != null)
                {
                    tabs = tabbed;
                    next = tabbed.CurrentPage;
                }
                else if (multi != null && !(leaf is ContentPage))
                {
                    next = multi.CurrentPage;
                }
                else
                {
                    break;
                }
                if (next == null)
                {
                    break;
                }
                chain.Add(next);
                leaf = next;
            }

            string header = "== " + PageTitle(leaf);
            if (FormsScreen.ModalStack.Count > 0)
            {
                header += " (modal)";
            }
            if (chain.Any(FormsScreen.IsBusy))
            {
                header += " (busy)";
            }
            builder.Plain(header + " ==");
            if (chain.OfType<FlyoutPage>().Any(f => f.IsPresented && !f.ShouldShowSplitMode))
            {
                builder.Plain("(menu open)");
            }
            if (beside.Count > 0)
            {
                builder.Plain("(menu beside)");
            }
            if (tabs != null)
            {
                foreach (Page tab in tabs.Children)
                {
                    string title = string.IsNullOrEmpty(tab.Title) ? tab.GetType().Name : tab.Title;
                    builder.Add(new Target { Tab = tab }, "tab \"" + title + "\"" + (tab == tabs.CurrentPage ? " (selected)" : " [tap]"), 0);
                }
            }
            foreach (Page page in chain)
            {
                foreach (ToolbarItem item in page.ToolbarItems)
                {
                    string text = string.IsNullOrEmpty(item.Text) ? FormsScreen.DescribeSource(item.IconImageSource) ?? "(icon)" : item.Text;
                    builder.Add(new Target { ToolbarItem = item }, "toolbar \"" + text + "\"" + (item.IsEnabled ? " [tap]" : " (disabled)"), 0);
                }
            }
            foreach (Page menu in beside)
            {
                Walk(menu, builder, 0);
            }
            Walk(leaf, builder, 0);
        }

        static string PageTitle(Page page)
        {
            string type = page.GetType().Name;
            return string.IsNullOrEmpty(page.Title) ? type : page.Title + " (" + type + ")";
        }

        static void Walk(Element element, Builder builder, int level)
        {
            var visual = element as VisualElement;
            if (visual != null && !visual.IsVisible)
            {
                return;
            }
            if (visual != null && !(element is Page))
            {
                AView native = FormsScreen.NativeViewFor(visual);
                if (native != null)
                {
                    WalkNative(native, builder, level);
                    return;
                }
            }

            var cell = element as Cell;
            if (cell != null)
            {
                var list = cell.Parent as ListView;
                string row = "row";
                if (list != null)
                {
                    int index = FormsTree.RowIndex(list, cell);
                    row = "row " + (index + 1);
                }
                var textCell = cell as TextCell;
                if (textCell != null)
                {
                    row += " \"" + Text(textCell.Text) + "\"" + (string.IsNullOrEmpty(textCell.Detail) ? string.Empty : " \"" + Text(textCell.Detail) + "\"");
                }
                builder.Add(new Target { Element = cell }, row + (Actions.TapActionFor(cell) != null ? " [tap]" : string.Empty), level);
                foreach (Element child in Children(cell))
                {
                    Walk(child, builder, level + 1);
                }
                return;
            }

            string line = element is Page ? null : Describe(element);
            int before = builder.Count;
            if (line != null)
            {
                builder.Add(new Target { Element = element }, line + Markers(element), level);
            }
            int childLevel = line != null && (element is ListView || Hooks.IsSfListView(element)) ? level + 1 : level;
            foreach (Element child in Children(element))
            {
                Walk(child, builder, childLevel);
            }
            if (line == null && builder.Count == before && visual != null && (Actions.HasOwnTap(visual) || FormsScreen.NativeTapTargetFor(visual) != null))
            {
                builder.Add(new Target { Element = element }, "tap area [tap]", level);
            }
        }

        static IEnumerable<Element> Children(Element element)
        {
            try
            {
                return FormsTree.Children(element).ToList();
            }
            catch (Exception e)
            {
                DeviceOutbox.Add(DeviceErrors.Describe(e));
                return Enumerable.Empty<Element>();
            }
        }

        // One line for what the element shows, or null when it shows nothing by itself.
        static string Describe(Element element)
        {
            var label = element as Label;
            if (label != null)
            {
                string text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                if (label.GetType().Name == "HtmlLabel" || label.TextType == TextType.Html)
                {
                    text = PlainText(text);
                }
                return string.IsNullOrEmpty(text) ? null : "label \"" + Text(text) + "\"";
            }
            var entry = element as Entry;
            if (entry != null)
            {
                return "entry" + Placeholder(entry.Placeholder) + " = \"" + (entry.IsPassword ? new string('*', (entry.Text ?? string.Empty).Length) : Text(entry.Text)) + "\"" + State(entry) + (entry.IsReadOnly ? " (read-only)" : string.Empty);
            }
            var editor = element as Editor;
            if (editor != null)
            {
                return "editor" + Placeholder(editor.Placeholder) + " = \"" + Text(editor.Text) + "\"" + State(editor) + (editor.IsReadOnly ? " (read-only)" : string.Empty);
            }
            var search = element as SearchBar;
            if (search != null)
            {
                return "search" + Placeholder(search.Placeholder) + " = \"" + Text(search.Text) + "\"" + State(search);
            }
            var button = element as Button;
            if (button != null)
            {
                string text = string.IsNullOrEmpty(button.Text) ? "image " + (FormsScreen.DescribeSource(button.ImageSource) ?? "(none)") : "\"" + Text(button.Text) + "\"";
                return "button " + text + State(button);
            }
            var imageButton = element as ImageButton;
            if (imageButton != null)
            {
                return "image button " + (FormsScreen.DescribeSource(imageButton.Source) ?? "(none)") + State(imageButton);
            }
            var toggle = element as Switch;
            if (toggle != null)
            {
                return "switch " + (toggle.IsToggled ? "on" : "off") + State(toggle);
            }
            var check = element as CheckBox;
            if (check != null)
            {
                return "check box " + (check.IsChecked ? "checked" : "unchecked") + State(check);
            }
            var slider = element as Slider;
            if (slider != null)
            {
                return "slider " + Number(slider.Value) + " (" + Number(slider.Minimum) + ".." + Number(slider.Maximum) + ")" + State(slider);
            }
            var stepper = element as Stepper;
            if (stepper != null)
            {
                return "stepper " + Number(stepper.Value) + " (" + Number(stepper.Minimum) + ".." + Number(stepper.Maximum) + ")" + State(stepper);
            }
            var picker = element as Picker;
            if (picker != null)
            {
                IList<string> items = picker.Items;
                string selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < items.Count ? "\"" + Text(items[picker.SelectedIndex]) + "\"" : "(none)";
                string choices = string.Join(" | ", items.Select((item, i) => i + " " + Text(item)));
                return "picker" + (string.IsNullOrEmpty(picker.Title) ? string.Empty : " \"" + Text(picker.Title) + "\"") + " = " + selected + " [" + choices + "]" + State(picker);
            }
            var date = element as DatePicker;
            if (date != null)
            {
                return "date " + date.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + State(date);
            }
            var time = element as TimePicker;
            if (time != null)
            {
                return "time " + time.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture) + State(time);
            }
            var activity = element as ActivityIndicator;
            if (activity != null)
            {
                return activity.IsRunning ? "busy" : null;
            }
            var progress = element as ProgressBar;
            if (progress != null)
            {
                return "progress " + Math.Round(progress.Progress * 100) + "%";
            }
            var image = element as Image;
            if (image != null)
            {
                string source = FormsScreen.DescribeSource(image.Source);
                return source == null ? null : "image " + source;
            }
            var web = element as WebView;
            if (web != null)
            {
                var url = web.Source as UrlWebViewSource;
                var html = web.Source as HtmlWebViewSource;
                if (url != null)
                {
                    return "web page " + url.Url;
                }
                if (html != null)
                {
                    string text = PlainText(html.Html);
                    return "web page \"" + Text(text.Length > 80 ? text.Substring(0, 80) + "..." : text) + "\"";
                }
                return "web page (empty)";
            }
            if (element is ScrollView)
            {
                return "scroll view";
            }
            var list = element as ListView;
            if (list != null)
            {
                return "list (" + FormsTree.Rows(list).Count + " rows)" + (list.IsRefreshing ? " (refreshing)" : string.Empty);
            }
            var carousel = element as CarouselView;
            if (carousel != null)
            {
                int count = Count(carousel.ItemsSource);
                return "carousel " + (count == 0 ? "(empty)" : (carousel.Position + 1) + " of " + count);
            }
            return Hooks.Describe(element);
        }

        // What the commands can do with the element, as markers.
        static string Markers(Element element)
        {
            var markers = new List<string>();
            bool field = element is InputView || element is Picker || element is DatePicker || element is TimePicker;
            if (Actions.TapActionFor(element) != null && (!field || Actions.HasOwnTap((VisualElement)element)))
            {
                markers.Add("tap");
            }
            if (element is Entry || element is Editor || element is SearchBar || element is Slider || element is Stepper || element is TimePicker || Hooks.TakesRange(element))
            {
                markers.Add("type");
            }
            if (element is Picker || element is ListView || element is CarouselView || Hooks.TakesPick(element))
            {
                markers.Add("pick");
            }
            if (element is Switch || element is CheckBox)
            {
                markers.Add("toggle");
            }
            if (element is DatePicker)
            {
                markers.Add("date");
            }
            var list = element as ListView;
            if (element is ScrollView || Hooks.IsSfListView(element) || (element is WebView && Actions.NativeWebViewOf((WebView)element) != null))
            {
                markers.Add("scroll");
            }
            if (list != null && list.IsPullToRefreshEnabled)
            {
                markers.Add("refresh");
            }
            if (element is CarouselView || Hooks.TakesSwipe(element))
            {
                markers.Add("swipe");
            }
            if (Hooks.TakesDraw(element))
            {
                markers.Add("draw");
            }
            return markers.Count == 0 ? string.Empty : " " + string.Join(" ", markers.Select(m => "[" + m + "]"));
        }

        static void ReadNative(Activity activity, Builder builder)
        {
            var attribute = activity.GetType().GetCustomAttribute<ActivityAttribute>();
            string title = !string.IsNullOrEmpty(activity.Title) ? activity.Title : attribute != null && !string.IsNullOrEmpty(attribute.Label) ? attribute.Label : activity.GetType().Name;
            builder.Plain("== " + title + " (activity " + activity.GetType().Name + ") ==");
            AView content = NativeViews.ContentOf(activity);
            if (content != null)
            {
                WalkNative(content, builder, 0);
            }
        }

        static void WalkNative(AView view, Builder builder, int level)
        {
            if (!NativeViews.IsShown(view))
            {
                return;
            }
            string line = NativeViews.Describe(view);
            bool taps = NativeViews.TakesTaps(view);
            if (line == null && taps)
            {
                line = NativeViews.TakesLongPressOnly(view) ? "hold area" : "tap area";
            }
            if (line != null)
            {
                if (taps)
                {
                    line += !view.Enabled ? " (disabled)" : NativeViews.TakesLongPressOnly(view) ? " [hold]" : " [tap]";
                }
                if (view is Android.Webkit.WebView)
                {
                    line += " [scroll]";
                }
                builder.Add(new Target { Native = view }, line, level);
            }
            var group = view as AViewGroup;
            if (group != null)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    WalkNative(group.GetChildAt(i), builder, line != null && view is AndroidX.RecyclerView.Widget.RecyclerView ? level + 1 : level);
                }
            }
        }

        static void ReadDialog(DeviceDialog dialog, Builder builder)
        {
            builder.Plain("-- " + dialog.Kind + (string.IsNullOrEmpty(dialog.Title) ? string.Empty : ": " + Text(dialog.Title)) + " --");
            if (!string.IsNullOrEmpty(dialog.Message))
            {
                builder.Plain("   " + Text(dialog.Message));
            }
            if (dialog.Input != null)
            {
                builder.Add(new Target { Dialog = dialog }, "input" + Placeholder(dialog.Placeholder) + " = \"" + Text(dialog.Input) + "\" [type]", 0);
            }
            IList<string> choices = dialog.Choices;
            for (int i = 0; i < choices.Count; i++)
            {
                builder.Add(new Target { Dialog = dialog, Choice = i }, "[" + Text(choices[i]) + "]", 0);
            }
        }

        static string State(VisualElement element)
        {
            return element.IsEnabled ? string.Empty : " (disabled)";
        }

        static string Placeholder(string placeholder)
        {
            return string.IsNullOrEmpty(placeholder) ? string.Empty : " \"" + Text(placeholder) + "\"";
        }

        internal static string Text(string text)
        {
            return DeviceText.OneLine(text);
        }

        static string Number(double value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        static int Count(IEnumerable items)
        {
            return items == null ? 0 : items.Cast<object>().Count();
        }

        internal static string PlainText(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return string.Empty;
            }
            string text = Regex.Replace(html, "<(script|style)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<br\\s*/?>|</p>|</div>|</li>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]+>", string.Empty);
            text = WebUtility.HtmlDecode(text);
            text = Regex.Replace(text, "[ \\t]+", " ");
            text = Regex.Replace(text, "\\s*\\n\\s*", "\n");
            return text.Trim();
        }

        sealed class Builder
        {
            readonly StringBuilder text = new StringBuilder();
            readonly List<Target> targets = new List<Target>();
            int next = 1;

            public bool Numbered { get; set; } = true;

            public int Count { get; private set; }

            public void Plain(string line)
            {
                text.AppendLine(line);
            }

            public void Add(Target target, string line, int level)
            {
                Count++;
                string indent = new string(' ', level * 2);
                if (!Numbered)
                {
                    text.AppendLine("    " + indent + line);
                    return;
                }
                target.Number = next++;
                targets.Add(target);
                text.AppendLine(target.Number.ToString(CultureInfo.InvariantCulture).PadLeft(3) + " " + indent + line);
            }

            public Screen Finish()
            {
                return new Screen { Text = text.ToString().TrimEnd('\n', '\r'), Targets = targets };
            }
        }
    }
}
