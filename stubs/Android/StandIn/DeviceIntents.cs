// Stand-in plumbing (no public Android API): what the phone does with an intent for another app.
// The intent (a link, a phone number, a mail, the settings, a chooser) is written to the device's
// outbox, which prints what the app asked for.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace AndroidStandIn
{
    public static class DeviceIntents
    {
        internal static void Handle(Intent intent)
        {
            Intent target = intent;
            string chooserTitle = null;
            if (intent.Action == Intent.ActionChooser)
            {
                target = intent.GetExtraRaw(Intent.ExtraIntent) as Intent ?? intent;
                chooserTitle = intent.GetStringExtra(Intent.ExtraTitle);
            }
            string prefix = chooserTitle == null ? "open: " : "open (chooser \"" + chooserTitle + "\"): ";
            DeviceOutbox.Add(prefix + Describe(target));
        }

        // One line: the action, the data, the MIME type and the extras, mail fields by name.
        public static string Describe(Intent intent)
        {
            var parts = new List<string>();
            string action = intent.Action ?? "(no action)";
            if (action.StartsWith("android.intent.action.", StringComparison.Ordinal))
            {
                action = action.Substring("android.intent.action.".Length);
            }
            parts.Add(action);
            if (intent.Data != null)
            {
                parts.Add(intent.Data.ToString());
            }
            if (intent.Type != null)
            {
                parts.Add("type=" + intent.Type);
            }
            Bundle extras = intent.Extras;
            if (extras != null)
            {
                foreach (string key in extras.KeySet())
                {
                    parts.Add(ExtraName(key) + "=" + ExtraValue(extras.GetRaw(key)));
                }
            }
            return string.Join(" ", parts);
        }

        static string ExtraName(string key)
        {
            switch (key)
            {
                case Intent.ExtraEmail:
                    return "to";
                case Intent.ExtraCc:
                    return "cc";
                case Intent.ExtraBcc:
                    return "bcc";
                case Intent.ExtraSubject:
                    return "subject";
                case Intent.ExtraText:
                    return "text";
                case Intent.ExtraHtmlText:
                    return "html";
                case Intent.ExtraStream:
                    return "attachments";
                case Intent.ExtraTitle:
                    return "title";
                default:
                    return key;
            }
        }

        static string ExtraValue(object value)
        {
            var text = value as string;
            if (text != null)
            {
                return "\"" + DeviceText.OneLine(text) + "\"";
            }
            var nested = value as Intent;
            if (nested != null)
            {
                return "(" + Describe(nested) + ")";
            }
            if (value is Android.Net.Uri)
            {
                return "[" + value + "]";
            }
            return Bundle.Describe(value);
        }
    }
}
