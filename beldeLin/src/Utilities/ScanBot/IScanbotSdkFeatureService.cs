/*
 * Declares scanning and cropping UI entry points themed by a color. It also declares saving a
 * GalleryImage list to a named PDF and clearing such a list.
 */
using Xamarin.Forms;
using beldeLin.Controls;
using System.Collections.Generic;

namespace beldeLin.Utilities.ScanBot
{
    
    public interface IScanbotSdkFeatureService
    {

        void StartScanningUi(Color themeColor, int Limit);

        void StartCroppingUi(Color themeColor, string imageFilename);

        void SavePDF(List<GalleryImage> iMages, string FileName);

        void ClearGallery(List<GalleryImage> iMages);
    }



}
