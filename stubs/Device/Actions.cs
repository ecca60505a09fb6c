// What the person's gestures do to the app: a tap on an element (a button's click, a tap
// gesture on the element or the nearest element above it that has one, a list row, a native
// view's click), typing into a field, picking, toggling, dates, scrolling, swiping, drawing and
// dragging. Each runs on the main thread, as Android delivers a touch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using AndroidStandIn;
using Xamarin.Forms;
using AView = Android.Views.View;
using AWebView = Android.Webkit.WebView;

namespace Device
{
    internal static class Actions
    {
        static MethodInfo sendTapped;

        // What a tap on the element does, or null when a tap does nothing there (or the element
        // is disabled).
        public static Action TapActionFor(Element element)
        {
            var button = element as Button;
            if (button != null)
            {
                // Only Clicked and the button's Command run here; on a phone the touch also raises
                // Pressed and Released.
                return button.IsEnabled ? () => ((IButtonController)button).SendClicked() : (Action)null;
            }
            var imageButton = element as ImageButton;
            if (imageButton != null)
            {
                return imageButton.IsEnabled ? () => ((IButtonController)imageButton).SendClicked() : (Action)null;
            }
            if (Hooks.IsPdfViewer(element))
            {
                return () => Hooks.Call(element, "DeviceSave");
            }
            var visual = element as VisualElement;
            if (visual != null)
            {
                AView native = FormsScreen.NativeTapTargetFor(visual);
                if (native != null)
                {
                    return () => NativeViews.Tap(native);
                }
            }
            // Fields take a tap themselves, so it goes no further up: a picker opens its dialog, a
            // text field gets the focus.
            if (element is InputView || element is Picker || element is DatePicker || element is TimePicker || element is Switch || element is Slider || element is Stepper || element is CheckBox)
            {
                if (HasOwnTap(visual))
                {
                    return Gestures((View)element);
                }
                if ((element is InputView || element is Picker || element is DatePicker || element is TimePicker) && visual.IsEnabled)
                {
                    return () => visual.Focus();
                }
                return null;
            }
            for (Element step = element; step != null && !(step is Page); step = step.Parent)
            {
                var view = step as View;
                if (view != null && HasOwnTap(view))
                {
                    return view.IsEnabled ? Gestures(view) : null;
                }
                var cell = step as Cell;
                if (cell != null)
                {
                    var list = cell.Parent as ListView;
                    if (list != null)
                    {
                        return list.IsEnabled && cell.IsEnabled ? () => TapRow(list, cell) : (Action)null;
                    }
                }
            }
            return null;
        }

        public static bool HasOwnTap(VisualElement element)
        {
            var view = element as View;
            return view != null && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
        }

        static Action Gestures(View view)
        {
            return () =>
            {
                // Every tap recognizer of the view fires, whatever its NumberOfTapsRequired; on a
                // phone a recognizer that needs two taps would not fire on a single tap.
                foreach (TapGestureRecognizer tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                {
                    if (sendTapped == null)
                    {
                        sendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                    }
                    Invoke(sendTapped, tap, view);
                }
            };
        }

        static void TapRow(ListView list, Cell cell)
        {
            int index = FormsTree.RowIndex(list, cell);
            ((IListViewController)list).NotifyRowTapped(index, cell);
        }

        // Typing into a field: it gets the focus, the text, loses the focus and completes, as the
        // keyboard's Done does. Sliders and steppers take a number, range sliders two.
        public static void Type(Element element, string text)
        {
            var entry = element as Entry;
            var editor = element as Editor;
            var search = element as SearchBar;
            if (entry != null || editor != null || search != null)
            {
                var input = (InputView)element;
                if (input.MaxLength >= 0 && text.Length > input.MaxLength)
                {
                    // The field takes no more than its maximum length, as the keyboard stops there.
                    text = text.Substring(0, input.MaxLength);
                }
                FormsScreen.SetFocus(input, true);
                // The whole text arrives in one assignment, so TextChanged fires once with the
                // full value, whereas a keyboard would raise it for each keystroke.
                input.Text = text;
                FormsScreen.SetFocus(input, false);
                if (entry != null)
                {
                    ((IEntryController)entry).SendCompleted();
                }
                else if (editor != null)
                {
                    ((IEditorController)editor).SendCompleted();
                }
                else
                {
                    ((ISearchBarController)search).OnSearchButtonPressed();
                }
                return;
            }
            var slider = element as Slider;
            if (slider != null)
            {
                slider.Value = ParseNumber(text);
                return;
            }
            var stepper = element as Stepper;
            if (stepper != null)
            {
                stepper.Value = ParseNumber(text);
                return;
            }
            var time = element as TimePicker;
            if (time != null)
            {
                TimeSpan value;
                if (!TimeSpan.TryParseExact(text, @"h\:mm", CultureInfo.InvariantCulture, out value))
                {
                    throw new CommandException("a time is hh:mm");
                }
                FormsScreen.SetFocus(time, true);
                // The time is set between focus and unfocus with no dialog shown; on a phone the
                // time dialog opens and the time is set on its OK.
                time.Time = value;
                FormsScreen.SetFocus(time, false);
                return;
            }
            if (Hooks.TakesRange(element))
            {
                string[] parts = text.Split(new[] { ' ', '.', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 2)
                {
                    throw new CommandException("a range is two numbers: start end");
                }
                Hooks.Call(element, "DeviceSetRange", ParseNumber(parts[0]), ParseNumber(parts[1]));
                return;
            }
            throw new CommandException("it takes no typing");
        }

        // Picking item i (from 0) of a picker, a list, a carousel, a rotator or a chart's points.
        public static void Pick(Element element, int index)
        {
            var picker = element as Picker;
            if (picker != null)
            {
                if (index < 0 || index >= picker.Items.Count)
                {
                    throw new CommandException("the picker has items 0 to " + (picker.Items.Count - 1));
                }
                FormsScreen.SetFocus(picker, true);
                ((IElementController)picker).SetValueFromRenderer(Picker.SelectedIndexProperty, index);
                FormsScreen.SetFocus(picker, false);
                return;
            }
            var list = element as ListView;
            if (list != null)
            {
                IList<Cell> rows = FormsTree.Rows(list);
                if (index < 0 || index >= rows.Count)
                {
                    throw new CommandException("the list has rows 0 to " + (rows.Count - 1));
                }
                // Setting SelectedItem raises ItemSelected only; a finger on the row would also
                // raise ItemTapped, which this pick does not.
                list.SelectedItem = rows[index].BindingContext;
                return;
            }
            var carousel = element as CarouselView;
            if (carousel != null)
            {
                int count = carousel.ItemsSource == null ? 0 : carousel.ItemsSource.Cast<object>().Count();
                if (index < 0 || index >= count)
                {
                    throw new CommandException("the carousel has items 0 to " + (count - 1));
                }
                FormsScreen.MoveCarousel(carousel, index);
                return;
            }
            if (Hooks.TakesPick(element))
            {
                if (element.GetType().Name == "SfChart")
                {
                    Hooks.Call(element, "DeviceSelectPoint", 0, index);
                }
                else
                {
                    Hooks.Set(element, "SelectedIndex", index);
                }
                return;
            }
            throw new CommandException("it has nothing to pick");
        }

        public static void Toggle(Element element)
        {
            var toggle = element as Switch;
            if (toggle != null)
            {
                EnsureEnabled(toggle);
                toggle.IsToggled = !toggle.IsToggled;
                return;
            }
            var check = element as CheckBox;
            if (check != null)
            {
                EnsureEnabled(check);
                check.IsChecked = !check.IsChecked;
                return;
            }
            throw new CommandException("it is not a switch or check box");
        }

        public static void Date(Element element, DateTime date)
        {
            var picker = element as DatePicker;
            if (picker == null)
            {
                throw new CommandException("it is not a date picker");
            }
            EnsureEnabled(picker);
            FormsScreen.SetFocus(picker, true);
            ((IElementController)picker).SetValueFromRenderer(DatePicker.DateProperty, date);
            FormsScreen.SetFocus(picker, false);
        }

        // Scrolling to the end of a scroll view, a web page or a list.
        public static void ScrollToEnd(Element element)
        {
            var scroll = element as ScrollView;
            if (scroll != null)
            {
                FormsScreen.ScrollToEnd(scroll);
                return;
            }
            var web = element as WebView;
            if (web != null)
            {
                AWebView native = NativeWebViewOf(web);
                if (native == null)
                {
                    throw new CommandException("the web page does not scroll here (no renderer of the app shows it)");
                }
                native.DeviceScrollToBottom();
                return;
            }
            if (Hooks.IsSfListView(element))
            {
                Hooks.Call(element, "DeviceScrollToEnd");
                return;
            }
            var list = element as ListView;
            if (list != null)
            {
                IList<Cell> rows = FormsTree.Rows(list);
                if (rows.Count > 0)
                {
                    list.ScrollTo(rows[rows.Count - 1].BindingContext, ScrollToPosition.End, true);
                }
                return;
            }
            throw new CommandException("it does not scroll");
        }

        public static void Refresh(Element element)
        {
            var list = element as ListView;
            if (list == null || !list.IsPullToRefreshEnabled)
            {
                throw new CommandException("it is not a list that refreshes");
            }
            list.BeginRefresh();
        }

        public static AWebView NativeWebViewOf(WebView web)
        {
            var renderer = FormsScreen.RendererFor(web);
            var group = renderer == null ? null : renderer.View as Android.Views.ViewGroup;
            if (group == null)
            {
                return null;
            }
            for (int i = 0; i < group.ChildCount; i++)
            {
                var native = group.GetChildAt(i) as AWebView;
                if (native != null)
                {
                    return native;
                }
            }
            return renderer.View as AWebView;
        }

        // A left swipe on a row of a swipeable list (the row holding the element, or row r of the
        // list), or to the next item of a carousel or rotator.
        public static void Swipe(Element element, int? row)
        {
            Element list = Hooks.SfListViewAbove(element);
            if (list != null)
            {
                int index = row.HasValue ? row.Value - 1 : Hooks.SfListRowOf(list, element);
                if (index < 0)
                {
                    throw new CommandException("say which row: swipe N ROW (rows count from 1)");
                }
                Hooks.Call(list, "DeviceSwipe", index);
                return;
            }
            var carousel = element as CarouselView;
            if (carousel != null)
            {
                int count = carousel.ItemsSource == null ? 0 : carousel.ItemsSource.Cast<object>().Count();
                if (carousel.Position + 1 < count || carousel.Loop)
                {
                    FormsScreen.MoveCarousel(carousel, count == 0 ? 0 : (carousel.Position + 1) % count);
                }
                return;
            }
            if (Hooks.TakesSwipe(element))
            {
                Hooks.Set(element, "SelectedIndex", Hooks.Get<int>(element, "SelectedIndex") + 1);
                return;
            }
            throw new CommandException("it does not take a swipe");
        }

        public static void Draw(Element element)
        {
            if (!Hooks.TakesDraw(element))
            {
                throw new CommandException("it is not a signature pad");
            }
            Hooks.Call(element, "DeviceDraw");
        }

        static void EnsureEnabled(VisualElement element)
        {
            if (!element.IsEnabled)
            {
                throw new CommandException("it is disabled");
            }
        }

        static double ParseNumber(string text)
        {
            double value;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                throw new CommandException("'" + text + "' is not a number");
            }
            return value;
        }

        static void Invoke(MethodInfo method, object target, params object[] arguments)
        {
            try
            {
                method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
        }
    }

    // A command the device cannot carry out as asked; its message is printed as one line.
    internal sealed class CommandException : Exception
    {
        public CommandException(string message) : base(message)
        {
        }
    }
}
