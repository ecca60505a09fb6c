/*
 * Holds eighteen string keys as constants. Each value equals its member name except
 * ProductPortfolioEntity, ProductSelectorEntity and ProductVideosEntity, whose values are
 * ProductPortfolio, TreatmentProduct and VideoProduct.
 */
namespace beldeLin.Controls
{
    /// <summary>
    /// Because these are const, their values are copied into each assembly that uses them, so
    /// changing one means rebuilding those assemblies.
    /// </summary>
    public static class ConvertersConstants
    {
        public const string NewRequests = "NewRequests";
        public const string MyRequests = "MyRequests";
        public const string ConsultEntity = "ConsultEntity";
        public const string ConnectEntity = "ConnectEntity";
        public const string OrderTherapyEntity = "OrderTherapyEntity";
        public const string OrderSuppliesEntity = "OrderSuppliesEntity";
        /// <summary>
        /// Code that matches on these strings must compare against the value, not the member name.
        /// </summary>
        public const string ProductPortfolioEntity = "ProductPortfolio";
        public const string ProductSelectorEntity = "TreatmentProduct";
        public const string ProductVideosEntity = "VideoProduct";
        public const string DistributorEntity = "DistributorEntity";
        public const string QuickTrackEntityQUATALIX = "QuickTrackEntityQUATALIX";
        public const string QuickTrackEntityNPWT = "QuickTrackEntityNPWT";
        public const string SolreVexPatientEntity = "SolreVexPatientEntity";
        public const string SolreVexPatientWoundEntity = "SolreVexPatientWoundEntity";
        public const string SolreVexPatientWoundAssessmentEntity = "SolreVexPatientWoundAssessmentEntity";
        public const string CustomerAccountEntity = "CustomerAccountEntity";
        public const string PatientApprovedImage = "PatientApprovedImage";
        public const string PatientUnApprovedImage = "PatientUnApprovedImage";
    }
}
