/*
 * Two row cells for wound assessments: one binds measurement date, dimensions and assessment date
 * into a ListCellWound with a visible arrow, and one binds a due header and cycle range into the
 * assessment-due layout.
 */
using Xamarin.Forms;

namespace beldeLin.Controls
{
    public class SolreVexPatientWoundAssessmentCell: ListCellWound
    {
        public SolreVexPatientWoundAssessmentCell() : base(Styles.CellImageTypeStyle.CellImageStyle, Styles.CellTypeViewStyle.CellViewStyle)
        {
            this.label1.SetBinding(Label.TextProperty, new Binding("WoundMeasurementDate")); 
            this.label2.SetBinding(Label.TextProperty, new Binding("WoundDimensions"));
            this.label3.SetBinding(Label.TextProperty, new Binding("AssessmentDate"));
            // The entity id is bound but kept hidden, so the row carries it without displaying it.
            this.labelEntityId.SetBinding(Label.TextProperty, new Binding("EntityId"));
            this.labelEntityId.IsVisible = false;

            accesory.Source = "AccesoryCellArrowOnManageOutcomes.png";
            this.accesory.IsVisible = true;
            this.accesoryOff.IsVisible = false;
        }
    }

    public class SolreVexPatientWoundAssessmentDueCell : AssessmentDueListCellWound
    {
        public SolreVexPatientWoundAssessmentDueCell() : base(Styles.CellImageTypeStyle.CellImageStyle, Styles.CellTypeViewStyle.CellViewStyle)
        {
            this.label1.SetBinding(Label.TextProperty, new Binding("AssessmentDueHeader"));
            this.label2.SetBinding(Label.TextProperty, new Binding("AssessmentDueCycleRange"));
            accesory.Source = "AccesoryCellArrowOff.png";
            // The base constructor hides this arrow, so this assignment is what makes it appear in
            // due rows.
            this.accesory.IsVisible = true;
        }
    }
}
