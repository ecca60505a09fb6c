/*
 * Specializes the shared list cell for distributor rows. It shows the "on" leading image and
 * arrow, hides their "off" twins, and binds the three text labels to the row's distributor name,
 * level label and phone.
 */
using Xamarin.Forms;


using beldeLin.Styles;
using beldeLin.Languages;
using FFImageLoading.Forms;

namespace beldeLin.Controls
{
    public class DistributorCell : ListCell
    {
        public DistributorCell() :
            base(CellImageTypeStyle.CellImageStyle, CellTypeViewStyle.CellViewStyle)
        {
            this.image.Source = "QUATALIXDistributorCell.png";
            this.image.IsVisible = true;
            this.imageOff.IsVisible = false;

            this.label1.SetBinding(Label.TextProperty, new Binding("DistributorName"));
            this.label2.SetBinding(Label.TextProperty, new Binding("DistributorLevelLabel"));
            this.label3.SetBinding(Label.TextProperty, new Binding("DistributorPhone"));

            this.accesory.Source = "AccesoryCellArrowOnDistributors.png";
            this.accesory.IsVisible = true;
            this.accesoryOff.IsVisible = false;
        }
    }
}
