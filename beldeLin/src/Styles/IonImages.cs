/*
 * Maps symbolic image names to bare .png file names, with no directory part, as public const
 * strings. C# copies const values into any code that reads them when that code is compiled, so
 * other assemblies must be rebuilt to see a changed value. Several names share one file, so
 * editing a file value can affect more than one name. To find every alias of a file, search for
 * the file name. The groups run roughly as logos and badges, navigation arrows, scanning tools,
 * intro pages, menu, radio buttons, home tiles, section icons, list cells with Off twins, command
 * icons, chat, and order status icons.
 */
namespace beldeLin.Styles
{
    
    public static class IonImages
    {
        /// <summary>
        /// Logo files. CylevanLogoNegative is the only negative variant among them.
        /// </summary>
        public const string iOnHealingLogo = "iOnHealingLogo.png";
        public const string iOnSupportLogo = "iOnSupportLogo.png";
        public const string AboutPageSupportLogo = "AboutPageSupportLogo.png";
        public const string AboutPageLogo = "AboutPageLogo.png";
        public const string CylevanLogo = "CylevanLogo.png";
        public const string CompanyLogo = "CompanyLogo.png";
        public const string CylevanLogoNegative = "CylevanLogoNegative.png";
        /// <summary>
        /// Badge images. Each has its own file.
        /// </summary>
        public const string HIPAABadge = "HIPAABadge.png";
        public const string AppSecureBadge = "AppSecureBadge.png";
        public const string InformationHelp = "InformationHelp.png";
        /// <summary>
        /// "info.png" is lowercase and so is a different file from "Information.png" on a
        /// case-sensitive file system. InformationPerson reuses Information's file, and
        /// InformationResourceFamily maps to a file without the Information prefix.
        /// </summary>
        public const string Info = "info.png";
        public const string Information = "Information.png";
        public const string InformationResourceFamily = "ResourceFamily.png";
        public const string InformationPerson = "Information.png";
        /// <summary>
        /// BackArrow plus one back arrow per section. Each section arrow points to its own file.
        /// </summary>
        public const string BackArrow = "BackArrow.png";
        public const string BackArrowVideos = "BackArrowVideos.png";
        public const string BackArrowOrders = "BackArrowOrders.png";
        public const string BackArrowProducts = "BackArrowProducts.png";
        public const string BackArrowAssessments = "BackArrowAssessments.png";
        public const string BackArrowConnect = "BackArrowConnect.png";
        public const string BackArrowNavigator = "BackArrowNavigator.png";
        public const string EmptyImage = "EmptyImage.png";
        /// <summary>
        /// Enabled and disabled forward arrows. The disabled one uses its own file rather than a
        /// tint.
        /// </summary>
        public const string GoArrow = "GoArrow.png";
        public const string GoArrowDisabled = "GoArrowDisabled.png";
        public const string Search = "Search.png";
        /// <summary>
        /// The names invert the file names. Lock maps to LockWhite.png, while LockDisabled maps to
        /// Lock.png.
        /// </summary>
        public const string Lock = "LockWhite.png";
        public const string LockDisabled = "Lock.png";
        /// <summary>
        /// The iOS back image reuses the accessory cell arrow file, which AccesoryCellArrowOff and
        /// RightArrow also use. The Android back uses a dedicated button file.
        /// </summary>
        public const string ValidateEmailiOSBack = "AccesoryCellArrowOff.png";
        public const string ValidateEmailAndroidBack = "AndroidBackButton.png";
        /// <summary>
        /// User and UserDisabled map to LoginUserOn/Off. UserIcon further down points to a
        /// different file, User.png.
        /// </summary>
        public const string User = "LoginUserOn.png";
        public const string UserDisabled = "LoginUserOff.png";
        public const string SearchDismiss = "SearchDismiss.png";
        public const string RatingBackground = "RatingBackground.png";
        /// <summary>
        /// Background, filled star and outline star are three separate files.
        /// </summary>
        public const string RatingStarFill = "RatingStarFill.png";
        public const string RatingStarOutline = "RatingStarOutline.png";
        /// <summary>
        /// Scanner toolbar images. Only Order, Delete and Edit have an Off twin; the others have a
        /// single file each.
        /// </summary>
        public const string ScanLight = "ScanLight.png";
        public const string ScanScan = "ScanScan.png";
        public const string ScanOrder = "ScanOrder.png";
        public const string ScanOrderOff = "ScanOrderOff.png";
        public const string ScanDelete = "ScanDelete.png";
        public const string ScanDeleteOff = "ScanDeleteOff.png";
        public const string ScanImport = "ScanImport.png";
        public const string ScanEdit = "ScanEdit.png";
        public const string ScanEditOff = "ScanEditOff.png";
        public const string ScanSave = "ScanSave.png";
        public const string ScanCancel = "ScanCancel.png";
        public const string ScanRotate = "ScanRotate.png";
        public const string ScanReset = "ScanReset.png";
        public const string ScanDetect = "ScanDetect.png";
        public const string ScanColor = "ScanColor.png";
        public const string ScanAutoShutter = "ScanAutoShutter.png";
        public const string ScanMultiPage = "ScanMultiPage.png";
        /// <summary>
        /// Intro slots 1 to 8 map to Start, ConnectConsult, Orders, Outcomes, ProductSelection,
        /// Products, ProductVideos and Profile. IntroImage4iOnSupport is an alternative slot 4 and
        /// shares its file with IntroQuickTrack.
        /// </summary>
        public const string IntroImage1 = "IntroStart.png";
        public const string IntroImage2 = "IntroConnectConsult.png";
        public const string IntroImage3 = "IntroOrders.png";
        public const string IntroImage4 = "IntroOutcomes.png";
        public const string IntroImage4iOnSupport = "IntroQuickTrack.png";
        public const string IntroImage5 = "IntroProductSelection.png";
        public const string IntroImage6 = "IntroProducts.png";
        public const string IntroImage7 = "IntroProductVideos.png";
        public const string IntroImage8 = "IntroProfile.png";
        /// <summary>
        /// Page indicator dots, with one file for the other pages and one for the current page.
        /// </summary>
        public const string ScrollImageIndicator = "ScrollImageIndicator.png";
        public const string ScrollImageIndicatorCurrent = "ScrollImageIndicatorCurrent.png";
        public const string LogoOnCamera = "LogoOnCamera.png";
        public const string LogoOnSignature = "LogoOnSignature.png";
        /// <summary>
        /// Some menu file names differ from their const names. MenuFindAnOrder drops the Menu
        /// prefix, MenuRate uses MenuRating.png and MenuAboutIcon uses MenuInformationIcon.png.
        /// </summary>
        public const string MenuIcon = "MenuIcon.png";
        public const string DefaultAvatar = "DefaultAvatar.png";
        public const string AvatarManageProfile = "AvatarManageProfile.png";
        public const string PatientOverViewInfoIcon = "PatientOverViewInfoIcon.png";
        public const string MenuGetStarted = "MenuGetStarted.png";
        public const string MenuSecurity = "MenuSecurity.png";
        public const string MenuProfile = "MenuProfile.png";
        public const string MenuFindAnOrder = "FindAnOrder.png";
        public const string MenuPrintableForms = "MenuPrintableForms.png";
        public const string MenuSignOut = "MenuSignOut.png";
        public const string MenuRate = "MenuRating.png";
        public const string MenuCylevan = "MenuCylevan.png";
        public const string MenuIOnHealing = "MenuIOnHealing.png";
        public const string MenuVeraflo = "MenuVeraflo.png";
        public const string MenuQUATALIXLocator = "MenuQUATALIXLocator.png";
        public const string MenuSearch = "MenuSearch.png";
        public const string MenuShadow = "MenuShadow.png";
        public const string MenuAboutIcon = "MenuInformationIcon.png";

        /// <summary>
        /// Base selection controls. The ring and circle files are the radio pair and the checkbox
        /// files the checkbox pair.
        /// </summary>
        public const string RadioButtonUnSelected = "BlueRingBlank.png";
        public const string RadioButtonSelected = "BlueCircleSelected.png";
        public const string CheckboxUnSelected = "BlueCheckboxBlank.png";
        public const string CheckboxSelected = "BlueCheckboxSelected.png";
        /// <summary>
        /// Per-theme selected radio images. Start reuses the base RadioButtonSelected file,
        /// QuickTracks reuses Outcomes, and ProductPortfolio maps to
        /// ProductsBlueCircleSelected.png.
        /// </summary>
        public const string ConnectThemeRadioButtonSelected = "ConnectBlueCircleSelected.png";
        public const string OrdersThemeRadioButtonSelected = "OrdersBlueCircleSelected.png";
        public const string OutcomesThemeRadioButtonSelected = "OutcomesBlueCircleSelected.png";
        public const string QuickTracksThemeRadioButtonSelected = "OutcomesBlueCircleSelected.png";
        public const string ProfileThemeRadioButtonSelected = "ProfileBlueCircleSelected.png";
        public const string StartThemeRadioButtonSelected = "BlueCircleSelected.png";
        public const string ProductNavigatorThemeRadioButtonSelected = "ProductNavigatorBlueCircleSelected.png";
        public const string ProductPortfolioThemeRadioButtonSelected = "ProductsBlueCircleSelected.png";
        /// <summary>
        /// ProductVideos is the only theme with its own unselected name. That name still points to
        /// the shared BlueRingBlank.png.
        /// </summary>
        public const string ProductVideosThemeRadioButtonUnSelected = "BlueRingBlank.png";
        public const string ProductVideosThemeRadioButtonSelected = "VideoBlueCircleSelected.png";

        /// <summary>
        /// Home tile images. HomeManageOutcomesIntro maps to PatientsManageOutcomes.png rather than
        /// a Home-prefixed file.
        /// </summary>
        public const string HomeConnectConsult = "HomeConnectConsult.png";
        public const string HomeManageOutcomes = "HomeManageOutcomes.png";
        public const string HomeManageOutcomesIntro = "PatientsManageOutcomes.png";
        public const string HomeOrders = "HomeOrders.png";
        public const string HomeProducts = "HomeProducts.png";
        public const string HomeProductSelection = "HomeProductSelection.png";
        public const string HomeProductVideos = "HomeProductVideos.png";
        public const string HomeQuickTrack = "HomeQuickTrack.png";

        /// <summary>
        /// Section right arrows. QuickTrack shares the ManageOutcomes arrow file.
        /// </summary>
        public const string ConnectConsultRightArrow = "ConnectConsultRightArrow.png";
        public const string OrdersRightArrow = "OrdersRightArrow.png";
        public const string ManageOutcomesRightArrow = "ManageOutcomesRightArrow.png";
        public const string QuickTrackRightArrow = "ManageOutcomesRightArrow.png";
        public const string ProductsRightArrow = "ProductsRightArrow.png";
        public const string ProductVideosRightArrow = "ProductVideosRightArrow.png";
        public const string ProductSelectionRightArrow = "ProductSelectionRightArrow.png";

        /// <summary>
        /// Section icons. ManageOutcomes has four action variants: Continue, Hold, Resume and
        /// Discontinue.
        /// </summary>
        public const string Connect = "Connect.png";
        public const string Consult = "Consult.png";
        public const string OrderTherapy = "OrderTherapy.png";
        public const string OrderSupplies = "OrderSupplies.png";
        public const string ManageOutcomes = "ManageOutcomes.png";
        public const string ManageOutcomesContinue = "ManageOutcomesContinue.png";
        public const string ManageOutcomesHold = "ManageOutcomesHold.png";
        public const string ManageOutcomesResume = "ManageOutcomesResume.png";
        public const string ManageOutcomesDiscontinue = "ManageOutcomesDiscontinue.png";
        public const string ProductsPortfolio = "ProductsPortfolio.png";
        public const string ProductSelection = "ProductSelection.png";
        public const string QuickTrack = "QuickTrack.png";
        public const string MyRequests = "MyRequests.png";
        public const string NewRequests = "NewRequests.png";
        /// <summary>
        /// QuickTrack icon variants. IntroQuickTrack.png is also the file behind
        /// IntroImage4iOnSupport.
        /// </summary>
        public const string QUATALIXQuickTrack ="QUATALIXQuickTrack.png";
        public const string NPWTQuickTrack = "NPWTQuickTrack.png";
        public const string IntroQuickTrack = "IntroQuickTrack.png";

        /// <summary>
        /// List cell images in pairs. Each name ending in Off points to the matching file ending in
        /// Off.png.
        /// </summary>
        public const string ConnectCell = "ConnectCell.png";
        public const string ConnectCellOff = "ConnectCellOff.png";
        public const string ConsultCell = "ConsultCell.png";
        public const string ConsultCellOff = "ConsultCellOff.png";
        public const string OrderTherapyCell = "OrderTherapyCell.png";
        public const string OrderTherapyCellOff = "OrderTherapyCellOff.png";
        public const string OrderSuppliesCell = "OrderSuppliesCell.png";
        public const string OrderSuppliesCellOff = "OrderSuppliesCellOff.png";
        public const string ManageOutcomesContinueCell = "ManageOutcomesContinueCell.png";
        public const string ManageOutcomesContinueCellOff = "ManageOutcomesContinueCellOff.png";
        public const string ManageOutcomesHoldCell = "ManageOutcomesHoldCell.png";
        public const string ManageOutcomesHoldCellOff = "ManageOutcomesHoldCellOff.png";
        public const string ManageOutcomesResumeCell = "ManageOutcomesResumeCell.png";
        public const string ManageOutcomesResumeCellOff = "ManageOutcomesResumeCellOff.png";
        public const string ManageOutcomesDiscontinueCell = "ManageOutcomesDiscontinueCell.png";
        public const string ManageOutcomesDiscontinueCellOff = "ManageOutcomesDiscontinueCellOff.png";

        /// <summary>
        /// The QUATALIX name maps to the generic QuickTrack cell files.
        /// </summary>
        public const string QuickTrackQUATALIXCell = "QuickTrackCell.png";
        public const string QuickTrackQUATALIXCellOff = "QuickTrackCellOff.png";

        /// <summary>
        /// SolreVex patient and wound images. Each patient cell comes in normal and inverted forms,
        /// each with an Off twin.
        /// </summary>
        public const string HomeCylevanPlus = "HomeCylevanPlus.png";
        public const string SolreVexAddPatient = "SolreVexAddPatient.png";
        public const string SolreVexPatient = "SolreVexPatient.png";
        public const string SolreVexPatientOff = "SolreVexPatientOff.png";
        public const string SolreVexPatientCell = "SolreVexPatientCell.png";
        public const string SolreVexPatientCellOff = "SolreVexPatientCellOff.png";
        public const string SolreVexPatientInvertedCell = "SolreVexPatientInvertedCell.png";
        public const string SolreVexPatientInvertedCellOff = "SolreVexPatientInvertedCellOff.png";
        /// <summary>
        /// PatientInvertedCellOff has no unprefixed on-state partner in this class.
        /// </summary>
        public const string PatientInvertedCellOff = "PatientInvertedCellOff.png";
        public const string SolreVexAddWound = "SolreVexAddWound.png";
        public const string SolreVexAddWoundOff = "SolreVexAddWoundOff.png";
        public const string SolreVexPatientWoundCell = "SolreVexPatientWoundCell.png";
        public const string SolreVexPatientWoundCellOff = "SolreVexPatientWoundCellOff.png";
        /// <summary>
        /// The wound assessment names reuse the wound cell files for both states, so the two cell
        /// kinds look identical.
        /// </summary>
        public const string SolreVexPatientWoundAssessmentCell = "SolreVexPatientWoundCell.png";
        public const string SolreVexPatientWoundAssessmentCellOff = "SolreVexPatientWoundCellOff.png";

        /// <summary>
        /// Customer account cell pair in the same name and file plus Off pattern.
        /// </summary>
        public const string CustomerAccountCell = "CustomerAccountCell.png";
        public const string CustomerAccountCellOff = "CustomerAccountCellOff.png";

        /// <summary>
        /// Request cell pairs. QUATALIXDistributorCell has only a single file and no Off twin.
        /// </summary>
        public const string MyRequestsCell = "MyRequestsCell.png";
        public const string MyRequestsCellOff = "MyRequestsCellOff.png";
        public const string NewRequestsCell = "NewRequestsCell.png";
        public const string NewRequestsCellOff = "NewRequestsCellOff.png";
        public const string QUATALIXDistributorCell = "QUATALIXDistributorCell.png";

        /// <summary>
        /// Expand and collapse arrows exist as a grey Off state plus one ConnectConsult-colored on
        /// state.
        /// </summary>
        public const string AccesoryExpandArrowOff = "AccesoryExpandArrowOff.png";
        public const string AccesoryCollapseArrowOff = "AccesoryCollapseArrowOff.png";
        public const string AccesoryExpandArrowOnConnectConsult = "AccesoryExpandArrowOnConnectConsult.png";
        public const string AccesoryCollapseArrowOnConnectConsult = "AccesoryCollapseArrowOnConnectConsult.png";
        /// <summary>
        /// Cell arrows per section. QuickTracks shares the ManageOutcomes file, and the Off file is
        /// also behind ValidateEmailiOSBack and RightArrow.
        /// </summary>
        public const string AccesoryCellArrowOff = "AccesoryCellArrowOff.png";
        public const string AccesoryCellArrowOnConnectConsult = "AccesoryCellArrowOnConnectConsult.png";
        public const string AccesoryCellArrowOnOrders = "AccesoryCellArrowOnOrders.png";
        public const string AccesoryCellArrowOnManageOutcomes = "AccesoryCellArrowOnManageOutcomes.png";
        public const string AccesoryCellArrowOnQuickTracks = "AccesoryCellArrowOnManageOutcomes.png";
        public const string AccesoryCellArrowOnProductPortfolio = "AccesoryCellArrowOnProductPortfolio.png";
        public const string AccesoryCellArrowOnProductSelection = "AccesoryCellArrowOnProductSelection.png";
        public const string AccesoryCellArrowOnProductVideos = "AccesoryCellArrowOnProductVideos.png";
        public const string AccesoryCellArrowOnDistributors = "AccesoryCellArrowOnDistributors.png";
        public const string PopupBackground = "PopupBackground.png";
        public const string SignaturePrompt = "SignaturePrompt.png";

        /// <summary>
        /// For each of these three scan commands, the Off name maps to the same file as the on
        /// name.
        /// </summary>
        public const string ScanDocumentCommandOrders = "ScanOrders.png";
        public const string ScanDocumentCommandOrdersOff = "ScanOrders.png";
        public const string ScanDocumentCommandSolreVex = "ScanSolreVex.png";
        public const string ScanDocumentCommandSolreVexOff = "ScanSolreVex.png";
        public const string ScanDocumentCommandOutcomes = "ScanOutcomes.png";
        public const string ScanDocumentCommandOutcomesOff = "ScanOutcomes.png";

        /// <summary>
        /// Per-section camera command icons. PictureCommandOff is one grey file shared by every
        /// section.
        /// </summary>
        public const string PictureCommandConsult = "PictureCommandConsult.png";
        public const string PictureCommandOrder = "PictureCommandOrder.png";
        public const string PictureCommandAssessment = "PictureCommandAssessment.png";
        /// <summary>
        /// QuickTrack uses the Assessment picture file and SolreVex uses the Consult file.
        /// </summary>
        public const string PictureCommandQuickTrack = "PictureCommandAssessment.png";
        public const string PictureCommandSolreVex = "PictureCommandConsult.png";
        public const string PictureCommandOff = "PictureCommandOff.png";

        /// <summary>
        /// Only QuickTrack has scanner command images, as an on/off pair.
        /// </summary>
        public const string ScannerCommandQuickTrack = "ScannerCommandQuickTrack.png";
        public const string ScannerCommandQuickTrackOff = "ScannerCommandQuickTrackOff.png";

        /// <summary>
        /// PhotoCounterNo is one file for all sections; the Yes state is themed per section.
        /// </summary>
        public const string PictureCommandPhotoCounterNo = "PhotoCounterNo.png";
        public const string PictureCommandPhotoCounterYesAssessments = "PhotoCounterYesAssessments.png";
        /// <summary>
        /// QuickTrack shares the Assessments counter file and Solrevex shares the Connect one.
        /// </summary>
        public const string PictureCommandPhotoCounterYesQuickTrack = "PhotoCounterYesAssessments.png";
        /// <summary>
        /// Connect and Orders have their own counter files.
        /// </summary>
        public const string PictureCommandPhotoCounterYesConnect = "PhotoCounterYesConnect.png";
        public const string PictureCommandPhotoCounterYesSolrevex = "PhotoCounterYesConnect.png";
        public const string PictureCommandPhotoCounterYesOrders = "PhotoCounterYesOrders.png";

        /// <summary>
        /// SolreVex shares the Consult gallery file and QuickTrack shares Assessment. The Off state
        /// uses GalleryIconGrey.png, outside the GalleryCommand naming.
        /// </summary>
        public const string GalleryComandConsult = "GalleryCommandConsult.png";
        public const string GalleryComandSolreVex = "GalleryCommandConsult.png";
        public const string GalleryCommandOrder = "GalleryCommandOrder.png";
        public const string GalleryCommandAssessment = "GalleryCommandAssessment.png";
        public const string GalleryCommandQuickTrack = "GalleryCommandAssessment.png";
        public const string GalleryCommandOff = "GalleryIconGrey.png";

        /// <summary>
        /// Chat icons. Plus and Send each have a Consult-colored state and an Off state.
        /// </summary>
        public const string ChatCommandConsult = "ChatCommandConsult.png";
        public const string ChatPlusConsult = "ChatPlusConsult.png";
        public const string ChatPlusOff = "ChatPlusOff.png";
        public const string ChatSendConsult = "ChatSendConsult.png";
        public const string ChatSendOff = "ChatSendOff.png";
        public const string ChatCameraIcon = "ChatCameraIcon.png";

       
        /// <summary>
        /// Order status and options icons, one file each.
        /// </summary>
        public const string OrderDelayed= "OrderDelayed.png";
        public const string PrintableOrder = "PrintableOrder.png";
        public const string MenuOptions = "MenuOptions.png";

        /// <summary>
        /// Patient actions. UserIcon maps to User.png, a different file from the User login image
        /// above.
        /// </summary>
        public const string LinkIcon = "Link.png";
        public const string UnLinkIcon = "UnLink.png";
        public const string DeletePatient = "DeletePatient.png";
        public const string FindAPatient = "FindAPatient.png";
        public const string UserIcon = "User.png";
        /// <summary>
        /// MO-prefixed patient images, each with its own file.
        /// </summary>
        public const string MOPlusIcon = "MOPlusIcon.png";
        public const string MOFindAPatient = "MOFindAPatient.png";
        public const string MOPatientCell = "MOPatientCell.png";
        
        /// <summary>
        /// These file names use lowercase and underscores, so the value must match the file's exact
        /// case on case-sensitive file systems.
        /// </summary>
        public const string OrderStatusTickMark = "order_status_tick_mark.png";
        public const string NoTickMark = "notickmark.png";
        /// <summary>
        /// RightArrow is another alias of AccesoryCellArrowOff.png.
        /// </summary>
        public const string RightArrow = "AccesoryCellArrowOff.png";
        public const string FilledLine = "FillLine.png";
        public const string Dottedline = "DottedLine.png";
        public const string Warningicon = "warningicon.png";
        public const string Attentionicon = "Attention_Icon.png";
        public const string Infoicon = "infoicon.png";
        public const string Downarrow = "Downarrow.png";
        public const string AddDocument = "AddDocument.png";
        public const string ViewDocument = "ViewDocument.png";
        public const string VACTherapy = "VACTherapy.png";
        public const string ViewClinicalInfo = "ViewClinicalInfo.png";

        /// <summary>
        /// Purple counterparts of Infoicon, OrderStatusTickMark and FilledLine, each in a separate
        /// file.
        /// </summary>
        public const string InfoPurple = "InfoPurple.png";
        public const string OrderStatusTickPurple = "order_status_tick_purple.png";
        public const string FillLinePurple = "FillLinePurple.png";

        /// <summary>
        /// The file name lacks the Patient prefix of the const name.
        /// </summary>
        public const string PatientWoundIcon = "WoundIcon.png";




    }

}
