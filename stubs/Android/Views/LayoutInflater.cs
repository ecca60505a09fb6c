// Stand-in for Mono.Android's Android.Views.LayoutInflater: makes views from a layout resource.
// Here the layout file is the app's embedded "Resources/layout/<name>.xml"; each element becomes
// the view class it names (an Android widget such as "LinearLayout", or a full class name such
// as "AndroidX.CardView.Widget.CardView" or "net.doo.snap.ui.PolygonView", matched without
// regard to case), made with its (Context, IAttributeSet) or (Context) constructor, and given the
// common attributes (id, visibility, size, text, colours, pictures). <include> and <merge> work
// as on Android.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using AndroidStandIn;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        readonly Context context;

        LayoutInflater(Context context)
        {
            this.context = context;
        }

        public static LayoutInflater From(Context context)
        {
            return new LayoutInflater(context);
        }

        // The layout's top view; with attachToRoot it is added to root and root is returned.
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            XElement top = LoadLayout(resource).Root;
            if (top.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                {
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }
                AddChildren(top, root);
                return root;
            }
            View view = CreateView(top);
            ViewGroup.LayoutParams layout = LayoutParamsFor(top, root);
            if (root != null && attachToRoot)
            {
                root.AddView(view, layout);
                return root;
            }
            if (root != null)
            {
                view.LayoutParameters = layout;
            }
            else if (view.LayoutParameters == null)
            {
                // With no root the view still gets the size its XML names; Android leaves its
                // layout parameters unset in that case.
                view.LayoutParameters = layout;
            }
            return view;
        }

        static XDocument LoadLayout(int resource)
        {
            KeyValuePair<string, string>? name = AppResources.GetName(resource);
            if (name == null || name.Value.Key != "layout")
            {
                throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + resource.ToString("x") + " is not a layout");
            }
            XDocument document = AppResources.LoadXml("Resources/layout/" + name.Value.Value + ".xml");
            if (document == null || document.Root == null)
            {
                throw new Android.Content.Res.Resources.NotFoundException("Layout file Resources/layout/" + name.Value.Value + ".xml is not in the app");
            }
            return document;
        }

        View CreateView(XElement element)
        {
            Type type = ViewType(element.Name.LocalName);
            // Constructors get an empty attribute set here, so a view class that reads its
            // attributes sees none of them; Android passes the element's own attributes.
            View view = Construct(type, new XmlAttributes());
            Apply(view, element);
            var group = view as ViewGroup;
            if (group != null)
            {
                AddChildren(element, group);
            }
            else if (element.Elements().Any())
            {
                throw new InflateException(element.Name.LocalName + " is not a ViewGroup, but has child views in the layout");
            }
            return view;
        }

        void AddChildren(XElement element, ViewGroup parent)
        {
            foreach (XElement child in element.Elements())
            {
                string tag = child.Name.LocalName;
                // These elements are dropped here; on Android requestFocus gives the parent focus
                // and tag sets a keyed tag on the parent.
                if (tag == "requestFocus" || tag == "tag")
                {
                    continue;
                }
                if (tag == "include")
                {
                    string layout = (string)child.Attribute("layout");
                    KeyValuePair<string, string>? reference = AppResources.ParseReference(layout);
                    int id = reference == null ? 0 : AppResources.GetId("layout", reference.Value.Value);
                    XElement included = LoadLayout(id).Root;
                    if (included.Name.LocalName == "merge")
                    {
                        AddChildren(included, parent);
                        continue;
                    }
                    View includedView = CreateView(included);
                    string includeId = (string)child.Attribute(AppResources.AndroidNs + "id");
                    if (includeId != null)
                    {
                        includedView.Id = IdOf(includeId);
                    }
                    string visibility = (string)child.Attribute(AppResources.AndroidNs + "visibility");
                    if (visibility != null)
                    {
                        includedView.Visibility = Visibility(visibility);
                    }
                    // The include's own size is used when it has layout_width; Android uses the
                    // include's layout attributes only when it names both width and height.
                    parent.AddView(includedView, LayoutParamsFor(child.Attribute(AppResources.AndroidNs + "layout_width") != null ? child : included, parent));
                    continue;
                }
                View view = CreateView(child);
                parent.AddView(view, LayoutParamsFor(child, parent));
            }
        }

        View Construct(Type type, XmlAttributes attributes)
        {
            ConstructorInfo withAttributes = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            if (withAttributes != null)
            {
                return (View)Invoke(withAttributes, new object[] { context, attributes });
            }
            // Android's inflater uses only the (Context, IAttributeSet) constructor and fails
            // without it; this stub falls back to (Context).
            ConstructorInfo plain = type.GetConstructor(new[] { typeof(Context) });
            if (plain != null)
            {
                return (View)Invoke(plain, new object[] { context });
            }
            throw new InflateException("Binary XML file: Error inflating class " + type.FullName + ": it has no (Context) or (Context, IAttributeSet) constructor");
        }

        static object Invoke(ConstructorInfo constructor, object[] arguments)
        {
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e)
            {
                throw new InflateException("Binary XML file: Error inflating class " + constructor.DeclaringType.FullName, e.InnerException);
            }
        }

        // The view class a layout tag names.
        internal static Type ViewType(string tag)
        {
            lock (typeCache)
            {
                Type cached;
                if (typeCache.TryGetValue(tag, out cached))
                {
                    return cached;
                }
                Type found = FindViewType(tag);
                if (found == null)
                {
                    throw new InflateException("Binary XML file: Error inflating class " + tag + ": no such view class");
                }
                typeCache[tag] = found;
                return found;
            }
        }

        static Type FindViewType(string tag)
        {
            if (tag == "View")
            {
                return typeof(View);
            }
            var candidates = new List<string>();
            if (tag.IndexOf('.') < 0)
            {
                candidates.Add("Android.Widget." + tag);
                candidates.Add("Android.Views." + tag);
                candidates.Add("Android.Webkit." + tag);
            }
            else
            {
                candidates.Add(tag);
            }
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (string candidate in candidates)
            {
                foreach (Assembly assembly in assemblies)
                {
                    // Class names match without regard to case here, and the single-simple-name
                    // fallback below has no counterpart on Android, where the name must match
                    // exactly.
                    Type type = ViewTypeIn(assembly, t => string.Equals(t.FullName, candidate, StringComparison.OrdinalIgnoreCase));
                    if (type != null)
                    {
                        return type;
                    }
                }
            }
            // A Java name the binding renamed (android.support..., md5...): the one view class of
            // that simple name.
            string simple = tag.Substring(tag.LastIndexOf('.') + 1);
            var bySimpleName = new List<Type>();
            foreach (Assembly assembly in assemblies)
            {
                Type type = ViewTypeIn(assembly, t => string.Equals(t.Name, simple, StringComparison.OrdinalIgnoreCase));
                if (type != null)
                {
                    bySimpleName.Add(type);
                }
            }
            return bySimpleName.Count == 1 ? bySimpleName[0] : null;
        }

        static Type ViewTypeIn(Assembly assembly, Func<Type, bool> match)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            catch (Exception)
            {
                return null;
            }
            return types.FirstOrDefault(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && match(t));
        }

        static ViewGroup.LayoutParams LayoutParamsFor(XElement element, ViewGroup parent)
        {
            int width = Size((string)element.Attribute(AppResources.AndroidNs + "layout_width"));
            int height = Size((string)element.Attribute(AppResources.AndroidNs + "layout_height"));
            // Only layout_alignParentBottom and layout_centerInParent for RelativeLayout, and
            // layout_weight for LinearLayout, are read; margins, gravity and the other rules
            // Android reads are ignored here.
            if (parent is RelativeLayout)
            {
                var relative = new RelativeLayout.LayoutParams(width, height);
                if ((string)element.Attribute(AppResources.AndroidNs + "layout_alignParentBottom") == "true")
                {
                    relative.AddRule(LayoutRules.AlignParentBottom);
                }
                if ((string)element.Attribute(AppResources.AndroidNs + "layout_centerInParent") == "true")
                {
                    relative.AddRule(LayoutRules.CenterInParent);
                }
                return relative;
            }
            if (parent is LinearLayout)
            {
                float weight;
                float.TryParse((string)element.Attribute(AppResources.AndroidNs + "layout_weight"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out weight);
                return new LinearLayout.LayoutParams(width, height, weight);
            }
            return new ViewGroup.LayoutParams(width, height);
        }

        static int Size(string value)
        {
            // A missing width or height gives wrap_content here; Android's inflater throws when
            // layout_width or layout_height is absent.
            if (value == null || value == "wrap_content")
            {
                return ViewGroup.LayoutParams.WrapContent;
            }
            if (value == "match_parent" || value == "fill_parent")
            {
                return ViewGroup.LayoutParams.MatchParent;
            }
            float? pixels = AppResources.ResolveDimension(value);
            return pixels == null ? ViewGroup.LayoutParams.WrapContent : (int)Math.Round(pixels.Value);
        }

        static int IdOf(string value)
        {
            KeyValuePair<string, string>? reference = AppResources.ParseReference(value);
            if (reference == null)
            {
                return -1;
            }
            if (value.StartsWith("@android:", StringComparison.Ordinal) && reference.Value.Value == "content")
            {
                return Android.Resource.Id.Content;
            }
            return AppResources.GetOrMakeId(reference.Value.Value);
        }

        static ViewStates Visibility(string value)
        {
            switch (value)
            {
                case "gone":
                    return ViewStates.Gone;
                case "invisible":
                    return ViewStates.Invisible;
                default:
                    return ViewStates.Visible;
            }
        }

        // The attributes every view shares, then those of text, picture, layout and progress views.
        static void Apply(View view, XElement element)
        {
            XNamespace android = AppResources.AndroidNs;
            string id = (string)element.Attribute(android + "id");
            if (id != null)
            {
                view.Id = IdOf(id);
            }
            string visibility = (string)element.Attribute(android + "visibility");
            if (visibility != null)
            {
                view.Visibility = Visibility(visibility);
            }
            string description = (string)element.Attribute(android + "contentDescription");
            if (description != null)
            {
                view.ContentDescription = AppResources.ResolveText(description);
            }
            string enabled = (string)element.Attribute(android + "enabled");
            if (enabled != null)
            {
                view.Enabled = enabled != "false";
            }
            string clickable = (string)element.Attribute(android + "clickable");
            if (clickable != null)
            {
                view.Clickable = clickable == "true";
            }
            int? background = AppResources.ResolveColor((string)element.Attribute(android + "background"));
            if (background != null)
            {
                view.SetBackgroundColor(new Color(background.Value));
            }
            float? minWidth = AppResources.ResolveDimension((string)element.Attribute(android + "minWidth"));
            if (minWidth != null)
            {
                view.SetMinimumWidth((int)minWidth.Value);
            }
            float? minHeight = AppResources.ResolveDimension((string)element.Attribute(android + "minHeight"));
            if (minHeight != null)
            {
                view.SetMinimumHeight((int)minHeight.Value);
            }
            // Only the single padding attribute is read; paddingLeft, paddingTop and the other
            // per-side attributes Android supports are ignored here.
            float? padding = AppResources.ResolveDimension((string)element.Attribute(android + "padding"));
            if (padding != null)
            {
                int p = (int)padding.Value;
                view.SetPadding(p, p, p, p);
            }

            var text = view as TextView;
            if (text != null)
            {
                string value = (string)element.Attribute(android + "text");
                if (value != null)
                {
                    text.Text = AppResources.ResolveText(value);
                }
                string hint = (string)element.Attribute(android + "hint");
                if (hint != null)
                {
                    text.Hint = AppResources.ResolveText(hint);
                }
                int? color = AppResources.ResolveColor((string)element.Attribute(android + "textColor"));
                if (color != null)
                {
                    text.SetTextColor(new Color(color.Value));
                }
                float? size = AppResources.ResolveDimension((string)element.Attribute(android + "textSize"));
                if (size != null)
                {
                    text.SetTextSize(ComplexUnitType.Px, size.Value);
                }
            }

            var image = view as ImageView;
            if (image != null)
            {
                string source = (string)element.Attribute(android + "src") ?? (string)element.Attribute(AppResources.AppNs + "srcCompat");
                if (source != null)
                {
                    image.SetImageName(source);
                }
                int? tint = AppResources.ResolveColor((string)element.Attribute(android + "tint"));
                if (tint != null)
                {
                    image.SetColorFilter(new Color(tint.Value));
                }
            }

            var linear = view as LinearLayout;
            if (linear != null)
            {
                linear.Orientation = (string)element.Attribute(android + "orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
            }

            var progress = view as ProgressBar;
            if (progress != null)
            {
                string indeterminate = (string)element.Attribute(android + "indeterminate");
                if (indeterminate != null)
                {
                    progress.Indeterminate = indeterminate == "true";
                }
                int max;
                if (int.TryParse((string)element.Attribute(android + "max"), out max))
                {
                    progress.Max = max;
                }
                int value;
                if (int.TryParse((string)element.Attribute(android + "progress"), out value))
                {
                    progress.Progress = value;
                }
            }
        }

        // A layout element's attributes, as the view constructors that take them get them; no
        // view here reads them.
        sealed class XmlAttributes : Java.Lang.Object, IAttributeSet
        {
        }
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message)
        {
        }

        public InflateException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
