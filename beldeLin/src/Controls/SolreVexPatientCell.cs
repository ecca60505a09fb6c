/*
 * Shows one patient row. The leading image pair takes its source from EntityType through
 * CellImageConverter, and its visibility from OpenIndicator and the negated value, so one of the
 * pair shows at a time. The approval image takes its icon from ApprovalStatusIcon, and tapping it
 * broadcasts the icon's file name through MessagingCenter. The labels bind to the patient name,
 * date of birth, modification time and entity id.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using FFImageLoading.Forms;
using beldeLin.Styles;

namespace beldeLin.Controls
{
    public class SolreVexPatientCell : ListCell
    {
        public SolreVexPatientCell() :
            base(CellImageTypeStyle.CellImageStyle, CellTypeViewStyle.CellViewStyle)
        {
            // The source binds to the platform-specific inner view, image on iOS and cimage on
            // Android. Other platforms get no source binding.
            if (Device.OS == TargetPlatform.iOS) image.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true)));
            else if (Device.OS == TargetPlatform.Android) image.cimage.SetBinding(CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true)));
            image.SetBinding(VisualElement.IsVisibleProperty, new Binding("OpenIndicator"));

            if (Device.OS == TargetPlatform.iOS) imageOff.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(false)));
            else if (Device.OS == TargetPlatform.Android) imageOff.cimage.SetBinding(CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(false)));
            // NegateBooleanConverter makes imageOff visible exactly when OpenIndicator is false.
            imageOff.SetBinding(VisualElement.IsVisibleProperty, new Binding("OpenIndicator", BindingMode.OneWay, new NegateBooleanConverter()));

            if (Device.OS == TargetPlatform.iOS) approvedUserRef.image.SetBinding(Image.SourceProperty, new Binding("ApprovalStatusIcon", BindingMode.OneWay, new CellImageConverter(false)));
            else if (Device.OS == TargetPlatform.Android) approvedUserRef.cimage.SetBinding(CachedImage.SourceProperty, new Binding("ApprovalStatusIcon", BindingMode.OneWay, new CellImageConverter(false)));
            approvedUserRef.SetBinding(VisualElement.IsVisibleProperty, new Binding("OpenIndicator", BindingMode.OneWay, new NegateBooleanConverter()));

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.NumberOfTapsRequired = 1;
            tapGestureRecognizer.Tapped += (sender, e) =>
            {
                try
                {
                    CustomCachedImage civ = (CustomCachedImage)sender;
                    ImageSource source = Device.OS == TargetPlatform.Android ? civ.cimage.Source : civ.image.Source;
                    // The name is the text after the first colon, minus one leading character. For
                    // a ToString of "File: name.png", the split gives " name.png" and Remove
                    // leaves "name.png".
                    string url = source.ToString().Split(':')[1].Remove(0, 1);

                    // The message is sent with this cell as the sender under "SolreVexHomePage";
                    // subscribers must use SolreVexPatientCell as the sender type to receive it.
                    MessagingCenter.Send(this, "SolreVexHomePage", url);
                }
                catch (Exception ex)
                {
                    // Any failure, such as a source with no colon, ends here, so that tap sends no
                    // message.
                    String _err = ex.Message + "\n" + ex.StackTrace;
                }

            };
            // The approval image is the only element in this cell that responds to taps.
            approvedUserRef.GestureRecognizers.Add(tapGestureRecognizer);

            base.View.BackgroundColor = Color.White;


            // Lets the root grid fill the cell's height instead of staying centered.
            myContent.VerticalOptions = LayoutOptions.FillAndExpand;

            label1.SetBinding(Label.TextProperty, new Binding("PatientName"));
            label2.SetBinding(Label.TextProperty, new Binding("DOB"));
            label3.SetBinding(Label.TextProperty, new Binding("ModifiedOn"));
            labelEntityId.SetBinding(Label.TextProperty, new Binding("EntityId"));
            labelEntityId.IsVisible = false;

            this.accesory.Source = "AccesoryCellArrowOnManageOutcomes.png";
            approvedUserRef.IsVisible = true;
            this.accesory.IsVisible = true;
            this.accesoryOff.IsVisible = false;
        }
    }
}
