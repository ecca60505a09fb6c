/*
 * Shows a read-only overview of one wound's clinical data as captioned rows grouped under
 * expandable headers. The constructor stores the wound record. InitializeComponents then creates
 * every row with a translated caption, SetPhoneLayout arranges the rows into framed sections and
 * sets the view's content, and Populate fills values from the record. Populate also hides rows or
 * whole sections whose data is missing. Coded answers become text through GetYesOrNoTextFromIndex,
 * and the wound type's lookup value chooses which follow-up question rows appear.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using FFImageLoading.Forms;
using System.Linq;
using beldeLin.Languages;
using Styles = beldeLin.Styles;
using iOnHealingDataEntities = beldeLin.Controls.iOnHealingDataEntities;

namespace belroRel.Views
{
	/// <summary>
	/// Filled once from the wound passed to the constructor. Populate is private and runs only
	/// during construction, so showing another wound means creating a new instance.
	/// </summary>
	public class ClinicalInfoWoundOverview : ContentView
	{
		/// <summary>
		/// Resource keys for the captions of the wound-type follow-up rows. Each is passed to
		/// Internationalization.Translate in InitializeComponents; the first one holds a phrase
		/// rather than a key name but is passed the same way.
		/// </summary>
		private  const string OrderTherapyPrimaryWoundType = "Patient's Wound Type";
		private  const string OrderTherapyType1Q1 = "CreateOrderTherapyType1Q1";
		private  const string OrderTherapyType1Q2 = "CreateOrderTherapyType1Q2";
		private  const string OrderTherapyType1Q3 = "CreateOrderTherapyType1Q3";
		private  const string OrderTherapyType1Q4 = "CreateOrderTherapyType1Q4";
		private  const string OrderTherapyType3Q5 = "CreateOrderTherapyType3Q5";
		private  const string OrderTherapyType4Q6 = "CreateOrderTherapyType4Q6";
		private  const string OrderTherapyType4Q7 = "CreateOrderTherapyType4Q7";
		private  const string OrderTherapyType5Q8 = "CreateOrderTherapyType5Q8";
		private  const string OrderTherapyType6Q9 = "CreateOrderTherapyType6Q9";
		private  const string OrderTherapyType6Q10 = "CreateOrderTherapyType6Q10";
		private  const string OrderTherapyType6Q11 = "CreateOrderTherapyType6Q11";
		private const string OrderTherapyDescribeOtherWoundType = "CreateOrderTherapyDescribeOtherWoundType";
		
		
		/// <summary>
		/// Keys for the wound age and location section. The units key is translated and appended
		/// after the numeric age in Populate.
		/// </summary>
		private const string CreateOrderTherapyWoundAgeLocationHeader = "CreateOrderTherapyWoundAgeLocationHeader";

		private const string CreateOrderTherapyHeaderWoundAgeCaption = "CreateOrderTherapyHeaderWoundAgeCaption";

		private const string CreateOrderTherapyWoundLocation = "CreateOrderTherapyWoundLocation";

		private const string CreateOrderTherapyWoundLocationasWritten = "CreateOrderTherapyWoundLocationasWritten";
		
		private const string CreateOrderTherapyHeaderWoundAgeUnits = "CreateOrderTherapyHeaderWoundAgeUnits";

		private  const string CreateOrderTherapyEscharHeader = "CreateOrderTherapyEscharHeader";

		private  const string CreateOrderTherapyIsEscharPresent = "CreateOrderTherapyIsEscharPresent";

		private  const string AssessmentOverviewWoundDescriptionHeader = "AssessmentOverviewWoundDescriptionHeader";

		private  const string AssessmentOverviewWoundLocation = "AssessmentOverviewWoundLocation";

		private  const string AssessmentOverviewDebridementDate = "AssessmentOverviewDebridementDate";

		private  const string AssessmentOverviewDebridementType = "AssessmentOverviewDebridementType";

		private  const string AssessmentOverviewWoundMeasurementDate = "AssessmentOverviewWoundMeasurementDate";

		private  const string AssessmentOverviewWoundDimensions = "AssessmentOverviewWoundDimensions";

		private  const string AssessmentOverviewExposedStructures = "AssessmentOverviewExposedStructures";

		private  const string AssessmentOverviewBedAppearance = "AssessmentOverviewBedAppearance";

		private  const string AssessmentOverviewBeefyWound = "AssessmentOverviewBeefyWound";

		private  const string AssessmentOverviewDullWound = "AssessmentOverviewDullWound";

		private  const string AssessmentOverviewWhiteWound = "AssessmentOverviewWhiteWound";

		private  const string AssessmentOverviewEscharWound = "AssessmentOverviewEscharWound";

		private  const string AssessmentOverviewTunnelingNotes = "AssessmentOverviewTunnelingNotes";

		private  const string AssessmentOverviewUnderminingNotes = "AssessmentOverviewUnderminingNotes";

		private  const string AssessmentOverviewExudate = "AssessmentOverviewExudate";

		private  const string AssessmentOverviewNotes = "AssessmentOverviewNotes";

		private  const string AssessmentOverviewNewAssessment = "AssessmentOverviewNewAssessment";

		private const string CreateOrderTherapyDebridement = "CreateOrderTherapyDebridement";
		/// <summary>
		/// Resource keys translated at each use. The centimeter unit follows the measurements and
		/// the volume, and the translation of DisplayDateFormat is the DateTime format string for
		/// every date shown in Populate.
		/// </summary>
		public const string centimeter = "centimeter";
		public const string DisplayDateFormat = "DisplayDateFormat";
		/// <summary>
		/// Appended directly after the translated centimeter unit in the Volume row.
		/// </summary>
		public string cubic = Convert.ToChar(179).ToString();
		/// <summary>
		/// One row per wound-type question. Populate hides all of them, then shows only the group
		/// that matches the wound type's lookup value.
		/// </summary>
		private FieldView WoundType;
		private FieldView Type1Q1;
		private FieldView Type1Q2;
		private FieldView Type1Q3;
		private FieldView Type1Q4;
		private FieldView Type3Q5;
		private FieldView Type4Q6;
		private FieldView Type4Q7;
		private FieldView Type5Q8;
		private FieldView Type6Q9;
		private FieldView Type6Q10;
		private FieldView Type6Q11;
		
		
		
		/// <summary>
		/// Headers and rows are created in InitializeComponents and placed by SetPhoneLayout.
		/// Populate may hide a header together with its rows when the record has no data for that
		/// section.
		/// </summary>
		private Header WoundAgeLocationHeader;
		private FieldView WoundAge;
		private FieldView WoundLocation;
		private FieldView WoundLocationasWritten;

		
		private Header EscharHeader;
		private FieldView IsEscharPresent;

		private Header DebridementHeader;
		private FieldView Debridement;
		private FieldView DebridementDate;
		private FieldView DebridementType;
		private FieldView AreSerialDebidements;

		private Header MeasurementsHeader;
		private FieldView MeasurementDate;
		private FieldView Measurements;
		private FieldView Volume;

		private Header AppearanceHeader;

		/// <summary>
		/// Frame holding the per-tissue rows. SetPhoneLayout creates it and Populate hides it on
		/// every path, so the bed appearance reaches the screen only through WoundBedName.
		/// </summary>
		private ContentFrame BedAppearanceFrame;
		private FieldView RedTissue;
		private FieldView DullTissue;
		private FieldView DullRedTissue;
		private FieldView WhiteTissue;
		private FieldView YellowTissue;
		private FieldView EscharTissue;

		private const string SolreVexWoundAssessmentOverviewDebridementHeader = "SolreVexWoundAssessmentOverviewDebridementHeader";
		private const string SolreVexWoundAssessmentOverviewDebridement = "SolreVexWoundAssessmentOverviewDebridement";
		private const string SolreVexWoundAssessmentOverviewDebridementDate = "SolreVexWoundAssessmentOverviewDebridementDate";
		private const string SolreVexWoundAssessmentOverviewDebridementType = "SolreVexWoundAssessmentOverviewDebridementType";
		
		private const string CreateOrderTherapyAreSerialDebidements = "CreateOrderTherapyAreSerialDebidements";

		private const string CreateOrderTherapyWoundDimensionsHeader = "CreateOrderTherapyWoundDimensionsHeader";

		
		private const string SolreVexWoundAssessmentOverviewWoundMeasurementDate = "SolreVexWoundAssessmentOverviewWoundMeasurementDate";
		private const string SolreVexWoundAssessmentOverviewWoundMeasurements = "SolreVexWoundAssessmentOverviewWoundMeasurements";
		private const string SolreVexWoundAssessmentOverviewWoundVolume = "SolreVexWoundAssessmentOverviewWoundVolume";
		
		private const string SolreVexWoundAssessmentOverviewAppearanceHeader = "SolreVexWoundAssessmentOverviewAppearanceHeader";
		private const string SolreVexWoundAssessmentOverviewRedTissueCaption = "SolreVexWoundAssessmentOverviewRedTissueCaption";
		private const string SolreVexWoundAssessmentOverviewRedTissueFormat = "SolreVexWoundAssessmentOverviewRedTissueFormat";
		private const string SolreVexWoundAssessmentOverviewDullTissueCaption = "SolreVexWoundAssessmentOverviewDullTissueCaption";
		private const string SolreVexWoundAssessmentOverviewDullTissueFormat = "SolreVexWoundAssessmentOverviewDullTissueFormat";
		private const string SolreVexWoundAssessmentOverviewWhiteTissueCaption = "SolreVexWoundAssessmentOverviewWhiteTissueCaption";
		private const string SolreVexWoundAssessmentOverviewWhiteTissueFormat = "SolreVexWoundAssessmentOverviewWhiteTissueFormat";
		private const string SolreVexWoundAssessmentOverviewYellowSloughCaption = "SolreVexWoundAssessmentOverviewYellowSloughCaption";
		private const string SolreVexWoundAssessmentOverviewYellowSloughFormat = "SolreVexWoundAssessmentOverviewYellowSloughFormat";
		private const string SolreVexWoundAssessmentOverviewEscharCaption = "SolreVexWoundAssessmentOverviewEscharCaption";
		private const string SolreVexWoundAssessmentOverviewEscharFormat = "SolreVexWoundAssessmentOverviewEscharFormat";
		private const string SolreVexWoundAssessmentOverviewDullRedTissueCaption = "SolreVexWoundAssessmentOverviewDullRedTissueCaption";
		private const string SolreVexWoundAssessmentOverviewDullRedTissueFormat = "SolreVexWoundAssessmentOverviewDullRedTissueFormat";

		/// <summary>
		/// Fixed English text formatted with a tunneling depth as {0} and the location area as {1};
		/// for example, depth 2.5 and area 3 give "Tunneling of 2.5 cm, at 3 o'clock".
		/// </summary>
		public readonly string tunnelingFormat = "Tunneling of {0} cm, at {1} o'clock";
		private const string SolreVexWoundAssessmentOverviewTunnelingUnderminingHeader = "SolreVexWoundAssessmentOverviewTunnelingUnderminingHeader";
		private const string SolreVexWoundAssessmentOverviewTunnelingHeader = "SolreVexWoundAssessmentOverviewTunnelingHeader";
		private const string SolreVexWoundAssessmentOverviewUnderminingHeader = "SolreVexWoundAssessmentOverviewUnderminingHeader";
		private const string SolreVexWoundAssessmentOverviewTunneling = "SolreVexWoundAssessmentOverviewTunneling";
		private const string SolreVexWoundAssessmentOverviewUndermining = "SolreVexWoundAssessmentOverviewUndermining";
		private const string SolreVexWoundAssessmentOverviewTunneling1 = "SolreVexWoundAssessmentOverviewTunneling1";
		private const string SolreVexWoundAssessmentOverviewTunneling2 = "SolreVexWoundAssessmentOverviewTunneling2";
		private const string SolreVexWoundAssessmentOverviewUndermining1 = "SolreVexWoundAssessmentOverviewUndermining1";
		private const string SolreVexWoundAssessmentOverviewUndermining2 = "SolreVexWoundAssessmentOverviewUndermining2";
		private const string WoundAssessmentOverviewTunneling = "WoundAssessmentOverviewTunneling";
		private const string WoundAssessmentOverviewUndermining = "WoundAssessmentOverviewUndermining";
		private const string WoundAssessmentOverviewTunneling1 = "Location1DepthCaption";
		private const string WoundAssessmentOverviewTunneling2 = "Location2DepthCaption";
		private const string WoundAssessmentOverviewUndermining1 = "WoundAssessmentOverviewUndermining1";

		private const string WoundAssessmentOverviewUndermining2 = "WoundAssessmentOverviewUndermining2";

		/// <summary>
		/// Single row naming the wound bed appearance. Populate shows it when WOUNDBEDTOTAL matches
		/// a known code and hides it otherwise.
		/// </summary>
		private FieldView WoundBedName;
		private Header TunnelingHeader;
		private FieldView Tunneling;
		private FieldView Tunneling1;
		private FieldView Tunneling2;
		private Header UnderminingHeader;
		private FieldView Undermining;
		private FieldView Undermining1;
		private FieldView Undermining2;

		private const string SolreVexWoundAssessmentOverviewExposedStructuresHeader = "SolreVexWoundAssessmentOverviewExposedStructuresHeader";
		private const string SolreVexWoundAssessmentOverviewExposedStructures = "SolreVexWoundAssessmentOverviewExposedStructures";
		
		private Header ExposedEstructuresHeader;
		private FieldView ExposedEstructures;
		
		private const string SolreVexWoundAssessmentOverviewExudateHeader = "SolreVexWoundAssessmentOverviewExudateHeader";
		private const string SolreVexWoundAssessmentOverviewExudate = "SolreVexWoundAssessmentOverviewExudate";
		
		private Header ExudateHeader;
		private FieldView Exudate;

		private const string CreateOrderTherapyWoundDescriptionHeader = "CreateOrderTherapyWoundDescriptionHeader";

		private const string CreateOrderTherapyIsFullThickness = "CreateOrderTherapyIsFullThickness";

		private const string CreateOrderTherapyIsBoneExposed = "CreateOrderTherapyIsBoneExposed";
		private Header WoundDescriptionHeader;
		private FieldView IsFullThickness;
		private FieldView IsBoneExposed;
		
		/// <summary>
		/// Wound record read by Populate. It must be assigned before InitializeComponents runs,
		/// because Populate reads it at the end of that method.
		/// </summary>
		iOnHealingDataEntities.Wound woundData;
		Color ThemeColor;
		/// <summary>
		/// Builds and fills the whole view synchronously. A null wound makes Populate throw at its
		/// first read; the exception is caught there, so construction still completes, but no
		/// values are set and no visibility rules are applied.
		/// </summary>
		public ClinicalInfoWoundOverview(iOnHealingDataEntities.Wound _woundData,Color ThemeColor) 
		{
			this.ThemeColor = ThemeColor;
			woundData=_woundData;
			InitializeComponents();

		}
		/// <summary>
		/// Creates each header and row with its caption. Captions come from
		/// Internationalization.Translate, except where a constant is passed in directly.
		/// </summary>
		void InitializeComponents()
		{
	
			WoundType = new FieldView(Internationalization.Translate(OrderTherapyPrimaryWoundType), false);
			WoundType.HiddenTopSeparator = true;

			// All eleven question rows are created up front, although Populate shows at most four
			// of them at once, for lookup values 17 and 18.
			Type1Q1 = new FieldView(Internationalization.Translate(OrderTherapyType1Q1), false);
			Type1Q1.HiddenTopSeparator = true;
			Type1Q2 = new FieldView(Internationalization.Translate(OrderTherapyType1Q2), false);
			Type1Q2.HiddenTopSeparator = true;
			Type1Q3 = new FieldView(Internationalization.Translate(OrderTherapyType1Q3), false);
			Type1Q3.HiddenTopSeparator = true;
			Type1Q4 = new FieldView(Internationalization.Translate(OrderTherapyType1Q4), false);
			Type1Q4.HiddenTopSeparator = true;

			Type3Q5 = new FieldView(Internationalization.Translate(OrderTherapyType3Q5), false);
			Type3Q5.HiddenTopSeparator = true;

			Type4Q6 = new FieldView(Internationalization.Translate(OrderTherapyType4Q6), false);
			Type4Q6.HiddenTopSeparator = true;
			Type4Q7 = new FieldView(Internationalization.Translate(OrderTherapyType4Q7), false);
			Type4Q7.HiddenTopSeparator = true;

			Type5Q8 = new FieldView(Internationalization.Translate(OrderTherapyType5Q8), false);
			Type5Q8.HiddenTopSeparator = true;

			Type6Q9 = new FieldView(Internationalization.Translate(OrderTherapyType6Q9), false);
			Type6Q9.HiddenTopSeparator = true;
			Type6Q10 = new FieldView(Internationalization.Translate(OrderTherapyType6Q10), false);
			Type6Q10.HiddenTopSeparator = true;
			Type6Q11 = new FieldView(Internationalization.Translate(OrderTherapyType6Q11), false);
			Type6Q11.HiddenTopSeparator = true;

			// Every section header gets the same medium label style and expandable view style;
			// only the caption differs.
			WoundAgeLocationHeader = new Header(Internationalization.Translate(CreateOrderTherapyWoundAgeLocationHeader), true, Styles.LabelTypeStyle.Medium, Styles.LabelTypeViewStyle.LabelType_View_Expandable);
			WoundAge = new FieldView(Internationalization.Translate(CreateOrderTherapyHeaderWoundAgeCaption), false);
			WoundAge.HiddenTopSeparator = true;
			WoundLocation = new FieldView(Internationalization.Translate(CreateOrderTherapyWoundLocation), false);
			WoundLocation.HiddenTopSeparator = true;
			WoundLocationasWritten = new FieldView(Internationalization.Translate(CreateOrderTherapyWoundLocationasWritten), false);
			WoundLocationasWritten.HiddenTopSeparator = true;

			EscharHeader = new  Header(Internationalization.Translate(CreateOrderTherapyEscharHeader), true, Styles.LabelTypeStyle.Medium, Styles.LabelTypeViewStyle.LabelType_View_Expandable);
			IsEscharPresent = new FieldView(Internationalization.Translate(CreateOrderTherapyIsEscharPresent), false);
			IsEscharPresent.HiddenTopSeparator = true;

			DebridementHeader = new Header(Internationalization.Translate(SolreVexWoundAssessmentOverviewDebridementHeader), true, Styles.LabelTypeStyle.Medium, Styles.LabelTypeViewStyle.LabelType_View_Expandable);
			Debridement = new FieldView(CreateOrderTherapyDebridement, false);
			Debridement.HiddenTopSeparator = true;
			DebridementDate = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewDebridementDate), false);
			DebridementType = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewDebridementType), false);
			AreSerialDebidements = new FieldView(Internationalization.Translate(CreateOrderTherapyAreSerialDebidements), false);

			MeasurementsHeader = new Header(Internationalization.Translate(CreateOrderTherapyWoundDimensionsHeader), true, Styles.LabelTypeStyle.Medium, Styles.LabelTypeViewStyle.LabelType_View_Expandable);
			MeasurementDate = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewWoundMeasurementDate), false);
			MeasurementDate.HiddenTopSeparator = true;
			Measurements = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewWoundMeasurements), false);
			Volume = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewWoundVolume), false);

			AppearanceHeader = new Header(Internationalization.Translate(SolreVexWoundAssessmentOverviewAppearanceHeader), true, Styles.LabelTypeStyle.Medium, Styles.LabelTypeViewStyle.LabelType_View_Expandable);

			// These tissue rows belong to BedAppearanceFrame, and Populate never assigns them
			// values.
			RedTissue = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewRedTissueCaption), false);
			RedTissue.HiddenCaption = true;
			RedTissue.HiddenTopSeparator = true;
			DullTissue = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewDullTissueCaption), false);
			DullTissue.HiddenCaption = true;
			DullRedTissue = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewDullRedTissueCaption), false);
			DullRedTissue.HiddenCaption = true;
			WhiteTissue = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewRedTissueCaption), false);
			WhiteTissue.HiddenCaption = true;
			YellowTissue = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewYellowSloughCaption), false);
			YellowTissue.HiddenCaption = true;
			EscharTissue = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewEscharCaption), false);
			EscharTissue.HiddenCaption = true;
			// Starts hidden. Populate makes it visible before matching WOUNDBEDTOTAL and hides it
			// again when no code matches.
			WoundBedName = new FieldView(SolreVexWoundAssessmentOverviewAppearanceHeader, false);
			WoundBedName.HiddenCaption = true;
			WoundBedName.IsVisible = false;
			TunnelingHeader = new Header(Internationalization.Translate(SolreVexWoundAssessmentOverviewTunnelingHeader), true, Styles.LabelTypeStyle.Medium, Styles.LabelTypeViewStyle.LabelType_View_Expandable);
			Tunneling = new FieldView(Internationalization.Translate(WoundAssessmentOverviewTunneling), false);
			Tunneling.HiddenTopSeparator = true;
			Tunneling1 = new FieldView(Internationalization.Translate(WoundAssessmentOverviewTunneling1), false);
			Tunneling2 = new FieldView(Internationalization.Translate(WoundAssessmentOverviewTunneling2), false);

			UnderminingHeader = new Header(Internationalization.Translate(SolreVexWoundAssessmentOverviewUnderminingHeader), true, Styles.LabelTypeStyle.Medium, Styles.LabelTypeViewStyle.LabelType_View_Expandable);
			Undermining = new FieldView(Internationalization.Translate(WoundAssessmentOverviewUndermining), false);
			Undermining.HiddenTopSeparator = true;
			Undermining1 = new FieldView(Internationalization.Translate(WoundAssessmentOverviewUndermining1), false);
			Undermining2 = new FieldView(Internationalization.Translate(WoundAssessmentOverviewUndermining2), false);

			ExposedEstructuresHeader = new Header(Internationalization.Translate(SolreVexWoundAssessmentOverviewExposedStructuresHeader), true, Styles.LabelTypeStyle.Medium, Styles.LabelTypeViewStyle.LabelType_View_Expandable);
			ExposedEstructures = new FieldView(Internationalization.Translate(SolreVexWoundAssessmentOverviewExposedStructures), false);
			ExposedEstructures.HiddenTopSeparator = true;
			ExposedEstructures.HiddenCaption = true;
		ExudateHeader = new Header(Internationalization.Translate(SolreVexWoundAssessmentOverviewExudateHeader), true, Styles.LabelTypeStyle.Medium, Styles.LabelTypeViewStyle.LabelType_View_Expandable);
		Exudate = new FieldView(SolreVexWoundAssessmentOverviewExudate, false);
			Exudate.HiddenTopSeparator = true;
			Exudate.HiddenCaption = true;


		WoundDescriptionHeader = new Header(Internationalization.Translate(CreateOrderTherapyWoundDescriptionHeader), true, Styles.LabelTypeStyle.Medium, Styles.LabelTypeViewStyle.LabelType_View_Expandable);
		IsFullThickness = new FieldView(Internationalization.Translate(CreateOrderTherapyIsFullThickness), false);
		IsFullThickness.HiddenTopSeparator = true;
		IsBoneExposed = new FieldView(Internationalization.Translate(CreateOrderTherapyIsBoneExposed), false);
		IsBoneExposed.HiddenTopSeparator = true;
			
			// These two calls must stay in this order. Populate hides BedAppearanceFrame, which
			// exists only after SetPhoneLayout; in the reverse order that access throws,
			// Populate's catch swallows it, and every field after it is left unfilled.
			SetPhoneLayout();
			Populate();
		}
		/// <summary>
		/// Places the rows into one vertical stack of frames under their headers and replaces
		/// Content. Calling it again builds a new BedAppearanceFrame, so a hide that Populate
		/// applied to the old frame does not carry over to the new one.
		/// </summary>
		public void SetPhoneLayout()
		{
			
			// Kept in a field, unlike the other frames, because Populate hides it.
			BedAppearanceFrame = new ContentFrame(new List<View>{ RedTissue, DullTissue,
				DullRedTissue,
			WhiteTissue, YellowTissue, EscharTissue});
			
			// Sections appear in this order: wound type questions, age and location, eschar,
			// debridement, measurements, bed appearance, exudate, wound description, undermining,
			// then tunneling. The trailing empty ContentView with FillAndExpand takes up the
			// leftover height, which keeps the sections packed at the top.
			StackLayout mainContent = new StackLayout
			{
				Orientation = StackOrientation.Vertical,  HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0, Padding = 0,
				Children = {
						new ContentVerticalStartLayout (  new List<View>{
						new ContentFrame(		new List<View> {
						WoundType,
						Type1Q1,
						Type1Q2,
						Type1Q3,
						Type1Q4,
						Type3Q5,
						Type4Q6,
						Type4Q7,
						Type5Q8,
						Type6Q9,
						Type6Q10,
						Type6Q11
						}),
						WoundAgeLocationHeader,

								new ContentFrame (new List<View>{ WoundAge,WoundLocation, WoundLocationasWritten,}), 
								EscharHeader,
						new ContentFrame (new List<View>{ IsEscharPresent,}), 
							
						DebridementHeader,
						new ContentFrame (new List<View>{ Debridement,DebridementDate, DebridementType,AreSerialDebidements, }), 
								MeasurementsHeader,
						new ContentFrame (new List<View>{ MeasurementDate,Measurements, Volume,}), 
								AppearanceHeader,
							BedAppearanceFrame,
						new ContentFrame (new List<View>{WoundBedName,}), 
						ExudateHeader,
						new ContentFrame (new List<View>{Exudate,}), 
						WoundDescriptionHeader,
						new ContentFrame (new List<View>{IsFullThickness,IsBoneExposed}), 
						UnderminingHeader,
						new ContentFrame (new List<View>{ Undermining,Undermining1, Undermining2}), 
						TunnelingHeader,
						new ContentFrame (new List<View>{ Tunneling,Tunneling1, Tunneling2, })
								
					 }),
						
						new ContentView{ VerticalOptions = LayoutOptions.FillAndExpand}
					}
			};


			Content = mainContent;
		}

		/// <summary>
		/// Formatted like tunnelingFormat, with depth as {0} and area as {1}; for example, 1.2 and
		/// 6 give "Undermining of 1.2 cm, From 6 o'clock".
		/// </summary>
		public readonly string underminigFormat = "Undermining of {0} cm, From {1} o'clock";
		/// <summary>
		/// Copies the wound record into the rows section by section and applies the show/hide
		/// rules. Any exception ends the method at that point, for example a FormatException from
		/// int.Parse or Convert.ToDateTime on text that isn't a number or a date. Rows handled
		/// earlier keep their values, and later rows keep the state InitializeComponents gave them.
		/// </summary>
		void Populate()
		{
			try
			{
				// Lookup value of the wound type. It stays empty when no lookup entry matches;
				// then none of the branches below is taken and every question row stays hidden.
				string value="";
				// The wound type text is shown as stored; the lookup below uses it only to pick
				// the question rows.
				WoundType.Value =woundData.WOUNDTYPE;
				// Reset first, so that only the branch chosen below decides which question rows
				// appear.
				Type1Q1.IsVisible = false;
				Type1Q2.IsVisible = false;
				Type1Q3.IsVisible = false;
				Type1Q4.IsVisible = false;
				Type3Q5.IsVisible = false;
				Type4Q6.IsVisible = false;
				Type4Q7.IsVisible = false;
				Type5Q8.IsVisible = false;
				Type6Q9.IsVisible = false;
				Type6Q10.IsVisible = false;
				Type6Q11.IsVisible = false;
						
				// Takes the entries of type WOUND_TYPE_THERAPY, with LookupType compared after
				// ToUpper so its case does not matter, sorted by LookupSort. An entry with a null
				// LookupType makes ToUpper throw, which stops Populate.
				var wpOptions = (App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "WOUND_TYPE_THERAPY")).OrderBy(x=>x.LookupSort).ToList();
				

				// The description must equal WOUNDTYPE exactly, case included. With duplicate
				// descriptions, FirstOrDefault takes the one with the lowest LookupSort because of
				// the ordering above. A matched entry with a null LookupValue leaves value null,
				// and value.Equals below then throws.
				if (wpOptions.Any(X => X.LookupDescription == woundData.WOUNDTYPE))
				{
					value = wpOptions.Where(X => X.LookupDescription == woundData.WOUNDTYPE).FirstOrDefault().LookupValue;
				}
				// Values 17 and 18 show the same four questions, each read from one of the four
				// STAGE fields.
				if (value.Equals("17"))
				{
					Type1Q1.IsVisible = true;
					Type1Q2.IsVisible = true;
					Type1Q3.IsVisible = true;
					Type1Q4.IsVisible = true;
					Type3Q5.IsVisible = false;
					Type4Q6.IsVisible = false;
					Type4Q7.IsVisible = false;
					Type5Q8.IsVisible = false;
					Type6Q9.IsVisible = false;
					Type6Q10.IsVisible = false;
					Type6Q11.IsVisible = false;

					Type1Q1.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.STAGETURNEDORPOSITIONED.ToString()));
					Type1Q2.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.STAGEULCERLOCATION.ToString()));
					Type1Q3.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.STAGEMOISTUREMANAGEMENT.ToString()));
					Type1Q4.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.STAGEGREATERTHANTHIRTYDAYS.ToString()));
				}
				else if (value.Equals("18"))
				{

					// Same rows and fields as the 17 branch.
					Type1Q1.IsVisible = true;
					Type1Q2.IsVisible = true;
					Type1Q3.IsVisible = true;
					Type1Q4.IsVisible = true;
					Type3Q5.IsVisible = false;
					Type4Q6.IsVisible = false;
					Type4Q7.IsVisible = false;
					Type5Q8.IsVisible = false;
					Type6Q9.IsVisible = false;
					Type6Q10.IsVisible = false;
					Type6Q11.IsVisible = false;

					Type1Q1.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.STAGETURNEDORPOSITIONED.ToString()));
					Type1Q2.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.STAGEULCERLOCATION.ToString()));
					Type1Q3.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.STAGEMOISTUREMANAGEMENT.ToString()));
					Type1Q4.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.STAGEGREATERTHANTHIRTYDAYS.ToString()));
				}
				else if (value.Equals("7"))
				{
					// Values 7 and 14 both use the single Type3Q5 row but read different fields:
					// DIABETICULCER here and NULCERPRESSUREREDUCTION for 14.
					Type1Q1.IsVisible = false;
					Type1Q2.IsVisible = false;
					Type1Q3.IsVisible = false;
					Type1Q4.IsVisible = false;
					Type3Q5.IsVisible = true;
					Type4Q6.IsVisible = false;
					Type4Q7.IsVisible = false;
					Type5Q8.IsVisible = false;
					Type6Q9.IsVisible = false;
					Type6Q10.IsVisible = false;
					Type6Q11.IsVisible = false;

					Type3Q5.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.DIABETICULCER.ToString()));
				}
				else if (value.Equals("14"))
				{
					Type1Q1.IsVisible = false;
					Type1Q2.IsVisible = false;
					Type1Q3.IsVisible = false;
					Type1Q4.IsVisible = false;
					Type3Q5.IsVisible = true;
					Type4Q6.IsVisible = false;
					Type4Q7.IsVisible = false;
					Type5Q8.IsVisible = false;
					Type6Q9.IsVisible = false;
					Type6Q10.IsVisible = false;
					Type6Q11.IsVisible = false;

					// Empty text becomes -1, which GetYesOrNoTextFromIndex shows as Blank. The 7
					// branch parses its field directly, so empty text there throws instead.
					Type3Q5.Value = GetYesOrNoTextFromIndex(int.Parse(string.IsNullOrEmpty(woundData.NULCERPRESSUREREDUCTION.ToString()) ? "-1" : woundData.NULCERPRESSUREREDUCTION.ToString()));
				}
				else if (value.Equals("23"))
				{
					// Value 23 shows two questions. Both tolerate empty text through the same -1
					// substitution.
					Type1Q1.IsVisible = false;
					Type1Q2.IsVisible = false;
					Type1Q3.IsVisible = false;
					Type1Q4.IsVisible = false;
					Type3Q5.IsVisible = false;
					Type4Q6.IsVisible = true;
					Type4Q7.IsVisible = true;
					Type5Q8.IsVisible = false;
					Type6Q9.IsVisible = false;
					Type6Q10.IsVisible = false;
					Type6Q11.IsVisible = false;

					Type4Q6.Value = GetYesOrNoTextFromIndex(int.Parse(string.IsNullOrEmpty(woundData.VENUSSTATISULCERBANDAGEAPPLIED.ToString()) ? "-1" : woundData.VENUSSTATISULCERBANDAGEAPPLIED.ToString()));
					Type4Q7.Value = GetYesOrNoTextFromIndex(int.Parse(string.IsNullOrEmpty(woundData.VENUSSTATISELEVATIONENCORAGED.ToString()) ? "-1" : woundData.VENUSSTATISELEVATIONENCORAGED.ToString()));
				}
				else if (value.Equals("3"))
				{
					// Value 3 shows only Type5Q8, parsed without an empty-text fallback.
					Type1Q1.IsVisible = false;
					Type1Q2.IsVisible = false;
					Type1Q3.IsVisible = false;
					Type1Q4.IsVisible = false;
					Type3Q5.IsVisible = false;
					Type4Q6.IsVisible = false;
					Type4Q7.IsVisible = false;
					Type5Q8.IsVisible = true;
					Type6Q9.IsVisible = false;
					Type6Q10.IsVisible = false;
					Type6Q11.IsVisible = false;

					Type5Q8.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.ARTERIALULCERPRESSURERELIEVED.ToString()));
				}
				else if (value.Equals("19"))
				{
					// Value 19 shows three rows: a coded answer, the procedure text as stored, and
					// the procedure date.
					Type1Q1.IsVisible = false;
					Type1Q2.IsVisible = false;
					Type1Q3.IsVisible = false;
					Type1Q4.IsVisible = false;
					Type3Q5.IsVisible = false;
					Type4Q6.IsVisible = false;
					Type4Q7.IsVisible = false;
					Type5Q8.IsVisible = false;
					Type6Q9.IsVisible = true;
					Type6Q10.IsVisible = true;
					Type6Q11.IsVisible = true;


					Type6Q9.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.SURGICALLYCREATED.ToString()));
					Type6Q10.Value = woundData.SURGICALPROCEDURE;
					// An empty date hides its row instead of reaching Convert.ToDateTime, which
					// throws FormatException on empty text.
					if (!string.IsNullOrEmpty(woundData.SURGICALPROCEDUREDATE))
					{
						Type6Q11.Value  = Convert.ToDateTime(woundData.SURGICALPROCEDUREDATE).ToString(Internationalization.Translate(DisplayDateFormat));
					}
					else
					{
						//Hide this row
						Type6Q11.IsVisible = false;
					}
				}




				// The section hides only when both age and location are empty; location-as-written
				// alone cannot keep it visible. For example, with age and location empty and
				// location-as-written set, the header and all three rows are hidden.
				if (string.IsNullOrEmpty(woundData.WOUNDAGE) && string.IsNullOrEmpty(woundData.WOUNDLOCATION))
				{
					WoundAgeLocationHeader.IsVisible = false;
					WoundAge.IsVisible = false;
					WoundLocation.IsVisible = false;
					WoundLocationasWritten.IsVisible = false;

				}

				else
				{
					// Otherwise each row shows only when its own text is present. For example,
					// WOUNDAGE "6" shows "6", a space, and the translated units.
					if (!string.IsNullOrEmpty(woundData.WOUNDAGE))
					{
						WoundAge.Value = woundData.WOUNDAGE + " " + Internationalization.Translate(CreateOrderTherapyHeaderWoundAgeUnits);
					}
					else
					{
						WoundAge.IsVisible = false;
					}
					if (!string.IsNullOrEmpty(woundData.WOUNDLOCATION))
					{
						WoundLocation.Value = woundData.WOUNDLOCATION;
					}
					else
					{
						WoundLocation.IsVisible = false;
					}
					if (!string.IsNullOrEmpty(woundData.WOUNDLOCATIONASWRITTEN))
					{
						WoundLocationasWritten.Value = woundData.WOUNDLOCATIONASWRITTEN;
					}
					else
					{

						WoundLocationasWritten.IsVisible = false;
					}

				
				}





				// The eschar row is always shown and is parsed without an empty-text fallback.
				IsEscharPresent.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.ESCHAR.ToString()));

				// DEBRIDEMENTATTEMPT chooses one of three layouts. A value of 1 shows the answer
				// with its date and type; -1 or 0 show only the answer, as Blank or No; any other
				// value hides the header and all three rows.
				if (woundData.DEBRIDEMENTATTEMPT.ToString().Equals("1"))
				{
					Debridement.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.DEBRIDEMENTATTEMPT.ToString()));
					DebridementDate.Value =Convert.ToDateTime( woundData.DEBRIDEMENTDATE).ToString(Internationalization.Translate(DisplayDateFormat)) ;
					DebridementType.Value = woundData.DEBRIDEMENTTYPE;
				}
				else if (woundData.DEBRIDEMENTATTEMPT.ToString().Equals("-1") || woundData.DEBRIDEMENTATTEMPT.ToString().Equals("0"))
				{
					Debridement.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.DEBRIDEMENTATTEMPT.ToString()));
					DebridementDate.IsVisible = false;
					DebridementType.IsVisible = false;
				}
				else
				{
					// AreSerialDebidements and its frame stay visible even here, since only the
					// header and the three debridement rows above are hidden.
					DebridementHeader.IsVisible = false;
					Debridement.IsVisible = false;
					DebridementDate.IsVisible = false;
					DebridementType.IsVisible = false;
				}


				// Set on every path, whichever debridement branch ran.
				AreSerialDebidements.Value =  GetYesOrNoTextFromIndex(int.Parse(woundData.DEBRIDEMENTREQUIRED.ToString()));

				// An empty measurement date gives an empty value, but the row stays visible,
				// unlike most empty fields in this method.
				MeasurementDate.Value =!string.IsNullOrEmpty(woundData.WOUNDMEASUREMENTDATE) ? Convert.ToDateTime(woundData.WOUNDMEASUREMENTDATE).ToString(Internationalization.Translate(DisplayDateFormat)) : string.Empty;
				// Dimensions and volume depend only on WOUNDLENGTH having a value; the header and
				// date row stay visible either way.
				if (woundData.WOUNDLENGTH.HasValue)
				{
					Measurements.Value =woundData.FormattedWoundDimensions + " " + Internationalization.Translate(centimeter);
					// The volume is appended as is, with no rounding or format string applied
					// here, followed by a space, the translated unit and the cubic suffix.
					Volume.Value = woundData.Volume +" "+ Internationalization.Translate(centimeter) + cubic ;
				}
				else
				{

					Measurements.IsVisible = false;
					Volume.IsVisible = false;
				}
				// Hidden on every path; only WoundBedName carries the appearance text.
				BedAppearanceFrame.IsVisible = false;
				WoundBedName.IsVisible = true;

				
				// A null WOUNDBEDTOTAL becomes a single space, which matches no case and falls to
				// default. Codes are compared after ToUpper, so "yel" and "YEL" both pick the
				// yellow slough caption.
				switch (woundData.WOUNDBEDTOTAL != null ? woundData.WOUNDBEDTOTAL.ToUpper() : " ")
				{
					case "BR":
						WoundBedName.Value = Internationalization.Translate(SolreVexWoundAssessmentOverviewRedTissueCaption);
						break;
					case "PIN":
						WoundBedName.Value = Internationalization.Translate(SolreVexWoundAssessmentOverviewDullTissueCaption);
						break;
					case "RED":
						WoundBedName.Value = Internationalization.Translate(SolreVexWoundAssessmentOverviewDullRedTissueCaption);
						break;
					case "WHI":
						WoundBedName.Value = Internationalization.Translate(SolreVexWoundAssessmentOverviewWhiteTissueCaption);
						break;
					case "YEL":
						WoundBedName.Value = Internationalization.Translate(SolreVexWoundAssessmentOverviewYellowSloughCaption);
						break;
					// Unknown or missing codes hide the whole appearance section, including its
					// header.
					default:
						AppearanceHeader.IsVisible = false;
						BedAppearanceFrame.IsVisible = false;
						WoundBedName.IsVisible = false;
						break;
				}



				
				// Set before the branch, so the -1, 2 and 3 cases keep their Blank, No or Unknown
				// text; the branches below only decide the two location rows.
				Tunneling.Value =GetYesOrNoTextFromIndex( int.Parse(woundData.WOUNDTUNNELINGPRESENT.ToString()));
				// Only a value of 1 fills the location rows. Both locations are formatted with no
				// null check on depth or area, unlike the undermining rows.
				if (woundData.WOUNDTUNNELINGPRESENT.ToString().Equals("1"))
				{
					var depth = woundData.WOUNDTUNNELINGLOCATION1DEPTH;
					var area = woundData.WOUNDTUNNELINGLOCATION1AREA;
					Tunneling1.Value = string.Format(tunnelingFormat, woundData.WOUNDTUNNELINGLOCATION1DEPTH.ToString(), woundData.WOUNDTUNNELINGLOCATION1AREA.ToString());
					 depth = woundData.WOUNDTUNNELINGLOCATION2DEPTH;
					 area = woundData.WOUNDTUNNELINGLOCATION2AREA;
					Tunneling2.Value = string.Format(tunnelingFormat, woundData.WOUNDTUNNELINGLOCATION2DEPTH.ToString(), woundData.WOUNDTUNNELINGLOCATION2AREA.ToString());
				}
				else if(woundData.WOUNDTUNNELINGPRESENT.ToString().Equals("0"))
				{
					// Assigns the same text that GetYesOrNoTextFromIndex gives for 0 and clears
					// both location rows; those rows stay visible, with no value.
					Tunneling.Value = "No";
					Tunneling1.Value = null;
					Tunneling2.Value = null;
				}
				else
				{
					// For -1, 2, 3 or any other value the location rows are cleared, so only the
					// answer row has text.
					var depth = woundData.WOUNDTUNNELINGLOCATION1DEPTH ;
					Tunneling.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.WOUNDTUNNELINGPRESENT.ToString()));
					 depth = woundData.WOUNDTUNNELINGLOCATION1DEPTH;
					var area = woundData.WOUNDTUNNELINGLOCATION1AREA;
					Tunneling1.Value = null;
					 depth = woundData.WOUNDTUNNELINGLOCATION2DEPTH;
					 area = woundData.WOUNDTUNNELINGLOCATION2AREA ;
					Tunneling2.Value = null;
				}



				// Undermining differs from tunneling. Both the 1 branch and the fallback branch
				// format each location whose area is not null, so a value such as 3 can still show
				// location rows; only 0 clears them.
				Undermining.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.WOUNDUNDERMININGPRESENT.ToString()));
				if (woundData.WOUNDUNDERMININGPRESENT.ToString().Equals("1"))
				{
						var depth = woundData.WOUNDUNDERMININGLOCATION1DEPTH ;
						// Each location is formatted only when its area is not null; otherwise its
						// row is cleared.
						if (woundData.WOUNDUNDERMININGLOCATION1AREA != null)
						{
							Undermining1.Value = string.Format(underminigFormat,woundData.WOUNDUNDERMININGLOCATION1DEPTH.ToString(), woundData.WOUNDUNDERMININGLOCATION1AREA.ToString());
						}
						else
						{
							Undermining1.Value = null;
						}

						 depth = woundData.WOUNDUNDERMININGLOCATION2DEPTH ;
						if (woundData.WOUNDUNDERMININGLOCATION2AREA != null)
						{
							Undermining2.Value = string.Format(underminigFormat, woundData.WOUNDUNDERMININGLOCATION2DEPTH.ToString(), woundData.WOUNDUNDERMININGLOCATION2AREA.ToString());
						}
						else
						{
							Undermining2.Value = null;
						}
				}
				else if (woundData.WOUNDUNDERMININGPRESENT.ToString().Equals("0"))
				{
					// Same handling as the tunneling 0 case: fixed No text and both location rows
					// cleared.
					Undermining.Value = "No";
					Undermining1.Value = null;
					Undermining2.Value = null;
				}
				else
				{
				
				
					// Matches the 1 branch, except that the answer row is reassigned the value it
					// already has.
					var depth = woundData.WOUNDUNDERMININGLOCATION1DEPTH;
					Undermining.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.WOUNDUNDERMININGPRESENT.ToString()));

					 depth = woundData.WOUNDUNDERMININGLOCATION1DEPTH;
					if (woundData.WOUNDUNDERMININGLOCATION1AREA != null)
					{
						Undermining1.Value = string.Format(underminigFormat, woundData.WOUNDUNDERMININGLOCATION1DEPTH.ToString(), woundData.WOUNDUNDERMININGLOCATION1AREA.ToString());
					}
					else
					{
						Undermining1.Value = null;
					}

					 depth = woundData.WOUNDUNDERMININGLOCATION2DEPTH;
					if (woundData.WOUNDUNDERMININGLOCATION2AREA != null)
					{
						Undermining2.Value = string.Format(underminigFormat, woundData.WOUNDUNDERMININGLOCATION2DEPTH.ToString(), woundData.WOUNDUNDERMININGLOCATION2AREA.ToString());
					}
					else
					{
						Undermining2.Value = null;
					}
				}



				// With no exudate amount the header and row are hidden, and the appearance alone
				// is not shown.
				if (string.IsNullOrEmpty(woundData.WOUNDEXUDATEAMOUNT))
				{
					ExudateHeader.IsVisible = false;
					Exudate.IsVisible = false;
				}
				else
				{
					// The appearance is added after a dash only when present. For example, amount
					// "Moderate" with appearance "Serous" gives "Moderate - Serous", and with no
					// appearance just "Moderate".
					Exudate.Value = woundData.WOUNDEXUDATEAMOUNT+(!string.IsNullOrEmpty(woundData.WOUNDEXUDATEAPPEARANCE)?" - "+ woundData.WOUNDEXUDATEAPPEARANCE:"");
				}


				// Both rows are always shown. The bone-exposed row reads WOUNDMUSCLEEXPOSED, and
				// neither field has an empty-text fallback.
				IsFullThickness.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.WOUNDTHICKNESS.ToString()));
				IsBoneExposed.Value = GetYesOrNoTextFromIndex(int.Parse(woundData.WOUNDMUSCLEEXPOSED.ToString()));
			}
			catch (Exception ex)
			{

				// The message and stack trace are only built into a local; the exception is not
				// rethrown or displayed, so construction finishes with the view partly filled.
				string msg = ex.Message + "\n" + ex.StackTrace;
			}
		}
		/// <summary>
		/// Maps a coded answer to display text: -1 is Blank, 0 is No, 1 is Yes, 2 is No and 3 is
		/// Unknown. Any other value, such as 5 or -7, keeps the initial Blank. The returned text is
		/// fixed English and is not translated.
		/// </summary>
		string GetYesOrNoTextFromIndex(int index)
		{
			var result = "Blank";

			switch (index)
			{
				case -1:
					result = "Blank";
					break;
				case 0:
					result = "No";
					break;
				case 1:
					result = "Yes";
					break;
				case 2:
					result = "No";
					break;
				case 3:
					result = "Unknown";
					break;
			}
			return result;
		}

	}
}
