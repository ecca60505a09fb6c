/*
 * Photo record linked to an order through OrderID. ToString yields PrescriptionPhotoID, so lists
 * show that ID, or null when it is unset.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class PrescriptionPhoto : BasePhoto
    {
        public PrescriptionPhoto()
        {
        }

        public string PrescriptionPhotoID { get; set; }
        public string OrderID { get; set; }

        public override string ToString()
        {
            return PrescriptionPhotoID;
        }
    }
}
