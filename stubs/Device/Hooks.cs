// The device's side of the device hooks of the package stand-ins (stubs/Packages): the
// Syncfusion list, chart, range slider, PDF viewer and rotator, and the signature pad. They are
// found by type name and their hooks (DeviceSwipe, DeviceScrollToEnd, DeviceSelectPoint,
// DeviceSetRange, DeviceSave, DeviceDraw) called by name, so the device needs none of their
// assemblies at build time.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Device
{
    internal static class Hooks
    {
        const string SfListView = "Syncfusion.ListView.XForms.SfListView";
        const string SfChart = "Syncfusion.SfChart.XForms.SfChart";
        const string SfRangeSlider = "Syncfusion.SfRangeSlider.XForms.SfRangeSlider";
        const string SfPdfViewer = "Syncfusion.SfPdfViewer.XForms.SfPdfViewer";
        const string SfRotator = "Syncfusion.SfRotator.XForms.SfRotator";
        const string SignaturePad = "SignaturePad.Forms.SignaturePadView";

        static bool Is(Element element, string typeName)
        {
            for (Type type = element == null ? null : element.GetType(); type != null; type = type.BaseType)
            {
                if (type.FullName == typeName)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsSfListView(Element element)
        {
            return Is(element, SfListView);
        }

        public static bool IsPdfViewer(Element element)
        {
            return Is(element, SfPdfViewer);
        }

        public static bool TakesRange(Element element)
        {
            return Is(element, SfRangeSlider);
        }

        public static bool TakesPick(Element element)
        {
            return Is(element, SfChart) || Is(element, SfRotator);
        }

        public static bool TakesSwipe(Element element)
        {
            return Is(element, SfRotator) || (IsSfListView(element) && Get<bool>(element, "AllowSwiping"));
        }

        public static bool TakesDraw(Element element)
        {
            return Is(element, SignaturePad);
        }

        public static string Describe(Element element)
        {
            if (IsSfListView(element))
            {
                var items = Get<IEnumerable>(element, "ItemsSource");
                return "list (" + (items == null ? 0 : items.Cast<object>().Count()) + " rows)";
            }
            if (Is(element, SignaturePad))
            {
                return "signature pad (" + (Get<bool>(element, "IsBlank") ? "blank" : "signed") + ")";
            }
            if (Is(element, SfChart))
            {
                return "chart";
            }
            if (Is(element, SfRangeSlider))
            {
                return "range slider " + Get<double>(element, "RangeStart") + ".." + Get<double>(element, "RangeEnd") + " (" + Get<double>(element, "Minimum") + ".." + Get<double>(element, "Maximum") + ")";
            }
            if (Is(element, SfPdfViewer))
            {
                return "pdf viewer page " + Get<int>(element, "PageNumber") + " of " + Get<int>(element, "PageCount") + " (tap saves)";
            }
            if (Is(element, SfRotator))
            {
                return "rotator";
            }
            return null;
        }

        // The list's row that holds the element: the child of the list's row layout above it.
        public static int SfListRowOf(Element list, Element inside)
        {
            FieldInfo field = list.GetType().GetField("rowsLayout", BindingFlags.Instance | BindingFlags.NonPublic);
            var rows = field == null ? null : field.GetValue(list) as Layout<View>;
            if (rows == null)
            {
                return -1;
            }
            for (Element step = inside; step != null && step != list; step = step.Parent)
            {
                if (step.Parent == rows)
                {
                    return rows.Children.IndexOf((View)step);
                }
            }
            return -1;
        }

        public static Element SfListViewAbove(Element element)
        {
            for (Element step = element; step != null; step = step.Parent)
            {
                if (IsSfListView(step))
                {
                    return step;
                }
            }
            return null;
        }

        public static object Call(Element element, string hook, params object[] arguments)
        {
            MethodInfo method = element.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(m => m.Name == hook && m.GetParameters().Length == arguments.Length);
            if (method == null)
            {
                throw new InvalidOperationException(element.GetType().Name + " has no " + hook);
            }
            try
            {
                return method.Invoke(element, arguments);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                throw;
            }
        }

        public static void Set(Element element, string property, object value)
        {
            PropertyInfo info = element.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public);
            if (info == null)
            {
                throw new InvalidOperationException(element.GetType().Name + " has no " + property);
            }
            info.SetValue(element, value);
        }

        public static T Get<T>(Element element, string property)
        {
            PropertyInfo info = element.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object value = info == null ? null : info.GetValue(element);
            return value is T ? (T)value : default(T);
        }
    }
}
