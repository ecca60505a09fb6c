/*
 * Specializes the wound list cell by binding its views to properties of the row's BindingContext:
 * EntityType, OpenIndicator, ApprovalStatusIcon, WoundType, WoundName, AssessedOn and
 * IsAssessmentDue. The base constructor runs first and builds the layout, so this constructor only
 * rebinds and restyles the public fields it exposes. Image sources are bound per platform: to the
 * inner image on iOS and to cimage on Android. Tapping approvedUserRef pulls a status string out
 * of its image source and publishes it through MessagingCenter.
 */
using System;

using Xamarin.Forms;
using FFImageLoading.Forms;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Controls.Services;
using System.Diagnostics;
using Xamarin.Essentials;
using Syncfusion.SfPdfViewer.XForms;

namespace beldeLin.Controls.Controls
{
    /// <summary>
    /// The wound cell.
    /// </summary>
    public class WoundCell : ListCellWound
    {
        /// <summary>
        /// Fixes the base styles to CellImageStyle and CellViewStyle, so every WoundCell row uses
        /// the same image and view style.
        /// </summary>
        public WoundCell() : base(CellImageTypeStyle.CellImageStyle, CellTypeViewStyle.CellViewStyle)
        {
            // Only iOS and Android get a source binding; on any other platform, no source binding
            // is made here.
            if (Device.RuntimePlatform == Device.iOS)
            {
                // CellImageConverter(true) turns EntityType into the source for image; imageOff
                // below binds the same path with false.
                image.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true)));
            }
            if (Device.RuntimePlatform == Device.Android)
            {
                image.cimage.SetBinding(CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true)));
            }
            // image follows OpenIndicator directly, while imageOff and approvedUserRef bind the
            // same path through NegateBooleanConverter.
            image.SetBinding(VisualElement.IsVisibleProperty, new Binding("OpenIndicator"));

            if (Device.RuntimePlatform == Device.iOS)
            {
                imageOff.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(false)));
            }
            if (Device.RuntimePlatform == Device.Android)
            {
                imageOff.cimage.SetBinding(CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(false)));
            }
            imageOff.SetBinding(VisualElement.IsVisibleProperty, new Binding("OpenIndicator", BindingMode.OneWay, new NegateBooleanConverter()));


            if(Device.RuntimePlatform == Device.iOS)
            {
                // approvedUserRef takes its source from ApprovalStatusIcon rather than EntityType.
                approvedUserRef.image.SetBinding(Image.SourceProperty, new Binding("ApprovalStatusIcon", BindingMode.OneWay, new CellImageConverter(false)));
            }

            if(Device.RuntimePlatform == Device.Android)
            {
                approvedUserRef.cimage.SetBinding(CachedImage.SourceProperty, new Binding("ApprovalStatusIcon", BindingMode.OneWay, new CellImageConverter(false)));
            }
            approvedUserRef.SetBinding(VisualElement.IsVisibleProperty, new Binding("OpenIndicator", BindingMode.OneWay, new NegateBooleanConverter()));

            var customCachedImageTapGestureRecognizer = new TapGestureRecognizer();
            // A single tap fires the handler.
            customCachedImageTapGestureRecognizer.NumberOfTapsRequired = 1;
            // Reads the status text from the tapped icon's source and sends it to subscribers of
            // "SolreVexHomePage".
            customCachedImageTapGestureRecognizer.Tapped += (sender, e)=>
            {
                try
                {
                    var currentImage = (CustomCachedImage)sender;
                    // Splits the source's string form on ':' and drops the first character of the
                    // second part. For example, "File: Approved.png" gives " Approved.png", which
                    // becomes "Approved.png".
                    String status = currentImage.image.Source.ToString().Split(':')[1].Remove(0, 1);

                    // The sender is this WoundCell, not the tapped image, so subscribers must
                    // register for WoundCell senders with a string argument to receive it.
                    MessagingCenter.Send(this, "SolreVexHomePage", status);
                }
                catch (Exception ex)
                {
                    // Any failure lands here, for example a source string with no ':' or with
                    // nothing after it, so no message is sent for that tap.
                    String message = ex.Message + "\n" + ex.StackTrace;
                }
            };

            // Only approvedUserRef gets the recognizer, which is what lets the handler cast sender
            // to CustomCachedImage.
            approvedUserRef.GestureRecognizers.Add(customCachedImageTapGestureRecognizer);
            // View is the outer stack the base constructor assigned, so it is already set when
            // this line runs.
            View.BackgroundColor = Color.White;
            // Replaces the base's Center option so the grid stretches to the row height.
            myContent.VerticalOptions = LayoutOptions.FillAndExpand;

            // label1 now shows WoundType, with a 10-unit top margin.
            label1.SetBinding(Label.TextProperty, new Binding("WoundType"));
            label1.Margin = new Thickness(0, 10, 0, 0);
            label1.Style = IonStyles.CellLabelBigStyleBold;
            label2.SetBinding(Label.TextProperty, new Binding("WoundName"));
            label3.SetBinding(Label.TextProperty, new Binding("AssessedOn"));
            // The due label shows only while IsAssessmentDue is true, beside the accessory arrow.
            assessmentDueLbl.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAssessmentDue"));

            // Explicit values set after the bindings above; accesory and approvedUserRef are made
            // visible, accesoryOff stays hidden, and imageOff is set hidden although it also has
            // an OpenIndicator binding.
            imageOff.IsVisible = false;
            accesory.Source = "AccesoryCellArrowOff.png";
            approvedUserRef.IsVisible = true;
            accesory.IsVisible = true;
            accesoryOff.IsVisible = false;
        }
    }
}
