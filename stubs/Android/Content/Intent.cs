// Stand-in for Mono.Android's Android.Content.Intent, ActivityFlags and ComponentName: a request
// to start an activity, either a class of the app (explicit) or an action for whatever app
// handles it (implicit), with its data URI, MIME type, flags and extras.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        GrantWriteUriPermission = 2,
        ClearTop = 67108864,
        NewTask = 268435456,
        SingleTop = 536870912
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        /// <summary>
        /// This stub sets ClassName to the .NET full type name, while Mono.Android uses the name of
        /// the Java class generated for the type, which by default has a hash-based package prefix
        /// instead of the .NET namespace.
        /// </summary>
        public ComponentName(Context pkg, Type cls) : this(pkg == null ? null : pkg.PackageName, cls.FullName)
        {
            Type = cls;
        }

        public string PackageName { get; private set; }

        public string ClassName { get; private set; }

        internal Type Type { get; private set; }

        public string FlattenToString()
        {
            return PackageName + "/" + ClassName;
        }

        public override string ToString()
        {
            return "ComponentInfo{" + FlattenToString() + "}";
        }
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraBcc = "android.intent.extra.BCC";
        public const string ExtraCc = "android.intent.extra.CC";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraHtmlText = "android.intent.extra.HTML_TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        readonly List<string> categories = new List<string>();
        Bundle extras;

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
        }

        public Intent(Intent o)
        {
            Action = o.Action;
            Data = o.Data;
            Type = o.Type;
            Component = o.Component;
            Flags = o.Flags;
            Package = o.Package;
            ClipData = o.ClipData;
            categories.AddRange(o.categories);
            if (o.extras != null)
            {
                extras = new Bundle(o.extras);
            }
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public string Type { get; set; }

        public ComponentName Component { get; set; }

        public ActivityFlags Flags { get; set; }

        public string Package { get; set; }

        public ClipData ClipData { get; set; }

        // The extras, or null when none was put.
        public Bundle Extras
        {
            get { return extras == null ? null : new Bundle(extras); }
        }

        public Intent SetType(string type)
        {
            Type = type;
            Data = null;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent AddCategory(string category)
        {
            if (!categories.Contains(category))
            {
                categories.Add(category);
            }
            return this;
        }

        Bundle Writable
        {
            get { return extras ?? (extras = new Bundle()); }
        }

        public Intent PutExtra(string name, string value)
        {
            Writable.PutRaw(name, value);
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            Writable.PutRaw(name, value);
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            Writable.PutRaw(name, value);
            return this;
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            Writable.PutRaw(name, value);
            return this;
        }

        public string GetStringExtra(string name)
        {
            return extras == null ? null : extras.GetString(name);
        }

        public int GetIntExtra(string name, int defaultValue)
        {
            return extras == null ? defaultValue : extras.GetInt(name, defaultValue);
        }

        internal object GetExtraRaw(string name)
        {
            return extras == null ? null : extras.GetRaw(name);
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            if (title != null)
            {
                chooser.PutExtra(ExtraTitle, title);
            }
            // This stub copies only the target's read and write grant flags, while Android's
            // CreateChooser also puts the target's clip data, or a clip made from its data URI, on
            // the chooser and grants through that.
            chooser.Flags = target.Flags & (ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
            return chooser;
        }

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null)
            {
                parts.Add("act=" + Action);
            }
            if (categories.Count > 0)
            {
                parts.Add("cat=[" + string.Join(",", categories) + "]");
            }
            if (Data != null)
            {
                parts.Add("dat=" + Data);
            }
            if (Type != null)
            {
                parts.Add("typ=" + Type);
            }
            if (Flags != 0)
            {
                parts.Add("flg=0x" + ((int)Flags).ToString("x"));
            }
            if (Component != null)
            {
                parts.Add("cmp=" + Component.FlattenToString());
            }
            if (extras != null && !extras.IsEmpty)
            {
                parts.Add("(has extras)");
            }
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }
}
