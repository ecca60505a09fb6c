/*
 * Supplies device data to shared Xamarin.Forms code as the DependencyService implementation of
 * IDeviceData, looking up the platform's navigation_bar_height dimension resource.
 */
using System;
using belroRel.Droid.Helpers;
using belroRel.Helpers;
using Xamarin.Forms;

[assembly: Dependency(typeof(AndroidDeviceDataServices))]
namespace belroRel.Droid.Helpers
{
    public class AndroidDeviceDataServices : IDeviceData
    {
        public AndroidDeviceDataServices()
        {

        }

        public string GetDeviceExactname()
        {
            var resources = Forms.Context.Resources;

            int resourceId = resources.GetIdentifier("navigation_bar_height", "dimen", "android");
            if (resourceId > 0)
            {
                resources.GetDimensionPixelSize(resourceId);
            }

            // Always returns an empty string.
            return "";
        }

        public int GetNavigationBarHeightValue()
        {
            // Stays -1 when the resource is not found or the lookup throws; otherwise it holds the
            // height in pixels.
            int retVal = -1;

            try
            {
                var resources = Forms.Context.Resources;

                int resourceId = resources.GetIdentifier("navigation_bar_height", "dimen", "android");
                if (resourceId > 0)
                {
                    retVal = resources.GetDimensionPixelSize(resourceId);
                }
            }
            catch (System.Exception ex)
            {
                string message = ex.Message + "\n" + ex.StackTrace;
            }

            return retVal;
        }
    }
}
