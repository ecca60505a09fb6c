/*
 * Android implementation of the shared Scanbot feature service, registered with the Forms
 * DependencyService. The two Start methods store their settings in the app's session state and
 * start the camera or crop activity from the Forms context; the crop activity reads the theme
 * color from there. SavePDF wraps gallery image paths as file Uris and has the Scanbot SDK write
 * one PDF in the app's personal folder, replacing any file of the same name. ClearGallery deletes
 * each image file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Android.App;
using Android.Content;
using Android.OS;
using beldeLin.Controls;
using beldeLin.Utilities.ScanBot;
using Java.IO;
using Xamarin.Forms;

[assembly: Dependency(typeof(belroRel.Droid.ScanBot_Droid))]
namespace belroRel.Droid
{
    public class ScanBot_Droid : IScanbotSdkFeatureService
    {
        #region Public Methods
        public void StartScanningUi(Xamarin.Forms.Color themeColor, int Limit)
        {
            // The theme color and page limit go into session state before the activity starts.
            App.SessionState.ScanColorTheme = themeColor;
            App.SessionState.ScanPageLimit = Limit;
            var intent = new Intent(global::Xamarin.Forms.Forms.Context, typeof(ScanBotCameraActivity));
            global::Xamarin.Forms.Forms.Context.StartActivity(intent);
        }

        public void StartCroppingUi(Xamarin.Forms.Color themeColor, string imageFilename)
        {
            App.SessionState.ScanColorTheme = themeColor;
            var intent = new Intent(global::Xamarin.Forms.Forms.Context, typeof(ScanBotCropActivity));
            // Passed as a plain file path; the crop activity loads this file and overwrites it
            // when saving.
            intent.PutExtra(ScanBotCropActivity.EXTRAS_ARG_IMAGE_FILE_URI, imageFilename);
            global::Xamarin.Forms.Forms.Context.StartActivity(intent);
        }
        // PDF SAVE METHOD - START
        public void SavePDF(System.Collections.Generic.List<beldeLin.Controls.GalleryImage> Images, string FileName)
        {
            string sRootPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
           
            // A trailing slash is added so FileName is appended as a file inside the folder, for
            // example folder plus "doc.pdf".
            if (!sRootPath.EndsWith("/"))
                sRootPath = sRootPath + "/";
           
            string sSaveFilePath = sRootPath + FileName;
           
            try
            {
                // An empty list returns without writing anything; a null list makes Count throw,
                // and the catch returns as well.
                if (Images.Count == 0)
                {
                return;
                }
            }
            catch{
                return;
            }
           
           
            System.Collections.Generic.List<Android.Net.Uri> lstImages = new System.Collections.Generic.List<Android.Net.Uri>();
            foreach(beldeLin.Controls.GalleryImage img in Images)
            {
                // Each GalleryImage.Image is treated as a file path and wrapped as a file Uri,
                // keeping the list order.
                lstImages.Add(Android.Net.Uri.FromFile(new Java.IO.File(img.Image)));
            }
           
            // An older PDF of the same name is removed first, so a failed create does not leave
            // the old file in place.
            if (System.IO.File.Exists(sSaveFilePath))
            {
                System.IO.File.Delete(sSaveFilePath);
            }
           
            try{
                var activity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity as Android.App.Activity;
       

                global::Android.Net.Uri out_FileSavePath = Android.Net.Uri.FromFile(new Java.IO.File(sSaveFilePath));
           
                try{

                    // The output is passed as a file Uri built from the path. Errors are logged,
                    // not rethrown.
                    ScanbotSDK.Xamarin.Android.SBSDK.CreatePDF(lstImages.ToArray(), out_FileSavePath);
                }catch(Exception e)
                {
                    System.Console.WriteLine("Android Error PDF Save: " + e.Message);
                }
            }catch(Exception e)
            {
                System.Console.WriteLine("Android Error PDF Save: " + e.Message);
      
            }
        }
        public void ClearGallery(System.Collections.Generic.List<beldeLin.Controls.GalleryImage> Images)
        {
             foreach (beldeLin.Controls.GalleryImage img in Images)
            {
                // Deletes every listed file; File.Delete does nothing for a missing file, but a
                // null list or null path throws.
                System.IO.File.Delete(img.Image);
            }
        }
        #endregion
    }
}
