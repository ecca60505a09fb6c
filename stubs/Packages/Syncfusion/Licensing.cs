// Stand-in for Syncfusion.Licensing (SyncfusionLicenseProvider): RegisterLicense remembers the key
// it is given but never accepts it (the app holds a placeholder key), so every Syncfusion
// stand-in counts as unlicensed and shows a notice Label at its top. LicenseState is the one
// place that holds the licence state; the stand-ins in the SfPdfViewer and SfRotator assemblies
// reach it through InternalsVisibleTo.
using System.Runtime.CompilerServices;

using Xamarin.Forms;

[assembly: InternalsVisibleTo("Syncfusion.SfPdfViewer.XForms")]
[assembly: InternalsVisibleTo("Syncfusion.SfRotator.XForms")]

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
            LicenseState.Register(licenseKey);
        }
    }

    internal static class LicenseState
    {
        static string registeredKey;

        // No key is ever valid here, so the controls are always unlicensed.
        internal static bool IsLicensed
        {
            get { return false; }
        }

        internal static void Register(string licenseKey)
        {
            registeredKey = licenseKey;
        }

        internal static string NoticeText
        {
            get
            {
                if (string.IsNullOrEmpty(registeredKey))
                {
                    return "Unlicensed Syncfusion control: no licence key registered";
                }
                return "Unlicensed Syncfusion control: the registered licence key is not valid";
            }
        }

        // The notice each control shows at its top while unlicensed; null once licensed.
        internal static Label CreateNotice()
        {
            if (IsLicensed)
            {
                return null;
            }
            return new Label
            {
                Text = NoticeText,
                TextColor = Color.Red,
                FontSize = 12
            };
        }
    }
}
