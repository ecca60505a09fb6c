/*
 * A request object whose only content is a single Path string.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class GetFileContentRequest
    {
        public string Path { get; set; }
    }
}
