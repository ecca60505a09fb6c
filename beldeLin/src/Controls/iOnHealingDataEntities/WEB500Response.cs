namespace beldeLin.Controls.iOnHealingDataEntities
{
    /// <summary>
    /// Body of a 500 reply: "100" generic, "101" disabled, "102" and "103" update needed.
    /// </summary>
    public class WEB500Response
    {
        public string ErrorCode { get; set; }
    }
}
