/*
 * Declares a single parameterless Validate call with no result.
 */
namespace beldeLin.Helpers.ServicePointManager
{
    public interface IServicePointManager
    {
        void Validate();
    }
}
