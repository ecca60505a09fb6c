// Stand-in for the document scanner SDK's temporary picture store
// (ScanbotSDK.Xamarin.Android.TempImageStorage): a folder for pictures in the making, here
// ScanbotTemp in the app data folder, made when the store is created.
using System.IO;
using AndroidStandIn;

namespace ScanbotSDK.Xamarin.Android
{
    public class TempImageStorage
    {
        public TempImageStorage()
        {
            TempDir = System.IO.Path.Combine(Phone.DataDir, "ScanbotTemp");
            Directory.CreateDirectory(TempDir);
        }

        public string TempDir { get; }
    }
}
