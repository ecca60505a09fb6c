/*
 * Contract for reading a device name string and a navigation-bar height as an integer.
 */
namespace belroRel.Helpers
{
  public interface IDeviceData
  {
        string GetDeviceExactname();
        int GetNavigationBarHeightValue();
  }
}
