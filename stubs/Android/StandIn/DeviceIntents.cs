// Stand-in plumbing (no public Android API): what the phone does with an intent for another app.
// A pick of pictures (ACTION_PICK, ACTION_GET_CONTENT or ACTION_OPEN_DOCUMENT for images) is
// answered by the gallery: the next picture of the device's picture folder (cycling, by name), or
// every picture there when several may be picked, as content URIs, with RESULT_OK. Any other
// intent (a link, a phone number, a mail, the settings, a chooser) is written to the device's
// outbox, which prints what the app asked for; an activity waiting for its result gets
// RESULT_CANCELED.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidStandIn
{
    public static class DeviceIntents
    {
        static readonly string[] pictureExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };
        static int nextPicture;

        internal static void Reset()
        {
            nextPicture = 0;
        }

        internal static void Handle(Intent intent, Activity caller, int requestCode)
        {
            Intent target = intent;
            string chooserTitle = null;
            if (intent.Action == Intent.ActionChooser)
            {
                target = intent.GetExtraRaw(Intent.ExtraIntent) as Intent ?? intent;
                chooserTitle = intent.GetStringExtra(Intent.ExtraTitle);
            }
            if (IsPicturePick(target))
            {
                PickPictures(target, caller, requestCode);
                return;
            }
            string prefix = chooserTitle == null ? "open: " : "open (chooser \"" + chooserTitle + "\"): ";
            DeviceOutbox.Add(prefix + Describe(target));
            ActivityStack.DeliverExternalResult(caller, requestCode, Result.Canceled, null);
        }

        static bool IsPicturePick(Intent intent)
        {
            if (intent.Action != Intent.ActionPick && intent.Action != Intent.ActionGetContent && intent.Action != Intent.ActionOpenDocument)
            {
                return false;
            }
            string type = intent.Type ?? string.Empty;
            string data = intent.Data == null ? string.Empty : intent.Data.ToString();
            return type.StartsWith("image/", StringComparison.Ordinal) || type == "*/*" && data.Length == 0 || data.Contains("/images/");
        }

        static void PickPictures(Intent intent, Activity caller, int requestCode)
        {
            string folder = Phone.PicturesDir;
            string[] pictures = Directory.Exists(folder)
                ? Directory.GetFiles(folder)
                    .Where(f => pictureExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                    .OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
                    .ToArray()
                : new string[0];
            if (pictures.Length == 0)
            {
                DeviceOutbox.Add("gallery: no pictures in " + folder);
                ActivityStack.DeliverExternalResult(caller, requestCode, Result.Canceled, null);
                return;
            }
            bool multiple = intent.GetBooleanExtra(Intent.ExtraAllowMultiple, false);
            string[] picked = multiple ? pictures : new[] { pictures[nextPicture++ % pictures.Length] };
            var result = new Intent();
            result.SetData(ContentUris.ForMedia(picked[0]));
            if (multiple)
            {
                ClipData clip = null;
                foreach (string picture in picked)
                {
                    var item = new ClipData.Item(ContentUris.ForMedia(picture));
                    if (clip == null)
                    {
                        clip = new ClipData("pictures", new[] { "image/*" }, item);
                    }
                    else
                    {
                        clip.AddItem(item);
                    }
                }
                result.ClipData = clip;
            }
            DeviceOutbox.Add("gallery: picked " + string.Join(", ", picked.Select(Path.GetFileName)));
            ActivityStack.DeliverExternalResult(caller, requestCode, Result.Ok, result);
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
