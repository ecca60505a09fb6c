/*
 * Builds a vertical list of WoundDischarge sections, one per patient wound, inside a zero-spacing
 * StackLayout that becomes this view's content. The constructor stores the caption and placeholder
 * texts and calls Init. Populate then rebuilds the list from a wound list and gives every section
 * the same captions, theme color and ExpandImage/CollapseImage values. Event wiring is separate:
 * Populate detaches the old sections but does not attach the new ones, so RegisterEvents must be
 * called after it.
 */
using beldeLin.Controls.lanlaLioDataEntities;
using beldeLin.Controls.iOnHealingDataEntities;
using System.Collections.Generic;
using Xamarin.Forms;


namespace beldeLin.Controls
{
    public class WoundDischargeGroup : ContentView
    {
        /// <summary>
        /// Kept in the same order as layout.Children, and ClearOptions empties both together.
        /// </summary>
        public List<WoundDischarge> WoundsDischarge;
        List<SolreVexPatientWound> Wounds;
        StackLayout layout;

        public bool HiddenTopSeparator;
        Color ThemeColor;
        string WoundStatusHeaderCaption,
               DischargeDateCaption,
               WoundClosedCaption,
               WoundStatusCaption,
               DimensionsHeaderCaption,
               MeasurementDateCaption,
               LengthPlaceHolder,
               LengthCaption,
               WidthPlaceHolder,
               WidthCaption,
               DepthPlaceHolder,
               DepthCaption,
               VolumePlaceHolder,
               VolumeCaption,
               UnitcsCaption;

        /// <summary>
        /// Read when Populate creates each section and not set by the constructor, so assign them
        /// before Populate if the sections are to get them.
        /// </summary>
        public string ExpandImage, CollapseImage;

        public WoundDischargeGroup(
              string woundStatusHeaderCaption,
              string dischargeDateCaption,
              string woundClosedCaption,
              string woundStatusCaption,
              string dimensionsHeaderCaption,
              string measurementDateCaption,
              string lengthPlaceHolder,
              string lengthCaption,
              string widthPlaceHolder,
              string widthCaption,
              string depthPlaceHolder,
              string depthCaption,
              string unitcsCaption,
              Color themeColor,
              string volumePlaceHolder,
              string volumeCaption) {

            ThemeColor = themeColor;

            WoundStatusHeaderCaption = woundStatusHeaderCaption;
            DischargeDateCaption = dischargeDateCaption;
            WoundClosedCaption = woundClosedCaption;
            WoundStatusCaption = woundStatusCaption;
            DimensionsHeaderCaption = dimensionsHeaderCaption;
            MeasurementDateCaption = measurementDateCaption;
            LengthPlaceHolder = lengthPlaceHolder;
            LengthCaption = lengthCaption;
            WidthPlaceHolder = widthPlaceHolder;
            WidthCaption = widthCaption;
            DepthPlaceHolder = depthPlaceHolder;
            DepthCaption = depthCaption;
            UnitcsCaption = unitcsCaption;
            VolumePlaceHolder = volumePlaceHolder;
            VolumeCaption = volumeCaption;
            Init();
        }

        /// <summary>
        /// Creates fresh empty lists and a new StackLayout and makes it the Content, so any
        /// sections shown before drop out of view.
        /// </summary>
        public void Init() {
            Wounds = new List<SolreVexPatientWound>();
            WoundsDischarge = new List<WoundDischarge>();


            layout = new StackLayout { Spacing = 0 };
            layout.Margin = new Thickness(0);
            layout.Padding = new Thickness(0);
            Content = layout;
            Margin = new Thickness(0);
            Padding = new Thickness(0);
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }



        public void Populate(List<SolreVexPatientWound> wounds, List<LookupItem> woundStatusList) {
            ClearOptions();

            // Keeps the caller's list itself, not a copy. A null list throws at the foreach after
            // the old sections have already been cleared.
            Wounds = wounds;

            foreach (var item in Wounds) {
                var woundDischarge = new WoundDischarge(WoundStatusHeaderCaption,
                                                             DischargeDateCaption, 
                                                             WoundClosedCaption, 
                                                             WoundStatusCaption, 
                                                             DimensionsHeaderCaption,
                                                            MeasurementDateCaption, 
                                                            LengthPlaceHolder, 
                                                            LengthCaption, 
                                                            WidthPlaceHolder, 
                                                            WidthCaption, 
                                                            DepthPlaceHolder, 
                                                            DepthCaption, 
                                                            UnitcsCaption, 
                                                            ThemeColor,
                                                            VolumePlaceHolder, 
                                                            VolumeCaption,
                                                            ExpandImage,
                                                            CollapseImage);
                // WoundID is set before SetLayout and Populate, and each section is then asked to
                // expand, so the group opens with its sections expanded.
                woundDischarge.WoundID = item.WoundID;
                woundDischarge.SetLayout();
                woundDischarge.Populate(item, woundStatusList);
                woundDischarge.Expand(true);

                WoundsDischarge.Add(woundDischarge);

                layout.Children.Add(woundDischarge);
            }
        }



        public void ClearOptions() {
            // Must run before WoundsDischarge.Clear because it walks that list. Once the list is
            // cleared, the old sections can no longer be reached to detach their handlers.
            UnRegisterEvents();
            layout.Children.Clear();
            WoundsDischarge.Clear();
        }

        public void RegisterEvents() {
            foreach (var item in WoundsDischarge) {
                // An exception from one section is swallowed, so the remaining sections still get
                // registered.
                try {
                    item.RegisterEvents();
                } catch { }
            }
        }

        public void UnRegisterEvents() {
            foreach (var item in WoundsDischarge) {
                // Exceptions are swallowed per item here too, so one failing section does not stop
                // the others from being detached.
                try {
                    item.UnRegisterEvents();
                } catch { }
            }

        }

        /// <summary>
        /// Sets inTriggerInit on each section's discharge date and measurement date fields. If a
        /// section's fields throw, for example when a date field is null, that section is skipped
        /// and the loop goes on.
        /// </summary>
        public void inTriggerInit() {
            foreach (var item in WoundsDischarge) {
                try {
                    item.DischargeDate.inTriggerInit = true;
                    item.MeasurementDate.inTriggerInit = true;
                } catch { }
            }
        }
    }
}
