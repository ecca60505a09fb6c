/*
 * Drives an onboarding carousel of eight fixed slides. Init takes an optional Input as navigation
 * data and falls back to a default one. It then builds the slide list with the display name in the
 * first headline and selects slide 0. SelectedOnboardingItemChanged is then called with each new
 * index: it sets one string property per indicator dot to the selected or the unselected mapping,
 * and it hides the close and next buttons on the last slide. Every bindable property raises
 * PropertyChanged through RaisePropertyChanged only when its value actually changes.
 */
using FreshMvvm;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using beldeLin.Languages;
using Xamarin.Forms.Xaml;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;

namespace belroRel
{
	public class OnboardingViewModel : BaseViewModel
    {
        private Input data;
        private List<OnboardingItem> items;

        /// <summary>
        /// The setter ignores a value equal to the current one, so bindings are notified only on a
        /// real change; every property below follows the same pattern.
        /// </summary>
        public Input Data
        {
            get { return data; }
            set
            {
                if (object.Equals(data, value))
                    return;

                data = value;
                RaisePropertyChanged("Data");
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // The as cast leaves Data null when initData is null or not an Input, and the default
            // Input below is used in that case.
            Data = initData as Input;

            if (Data == null)
            {
                Data = new Input
                {
                    DisplayName = "THERE",
                    IsModal = false
                };
            }

            // The uppercased name goes into the first headline, so the default gives "HELLO
            // THERE!". A supplied Input must have a non-null DisplayName, because ToUpper is
            // called on it.
            Items = GetData(Data.DisplayName.ToUpper());

            // Select First Item
            SelectedOnboardingItemChanged(0);
        }

        /// <summary>
        /// Builds a new list of eight slides, indexed 0 to 7, on every call, and only the last one
        /// sets IsButtonVisible. SelectedOnboardingItemChanged relies on this count: it has exactly
        /// eight dot properties and treats index 7 as the end.
        /// </summary>
        public List<OnboardingItem> GetData(string name)
        {
            return new List<OnboardingItem>
            {
                new OnboardingItem
                {
                    Headline = "HELLO " + name + "!",
                    Caption = "A BETTER WAY OF WORKING",
                    Description = "Welcome to the iOn HEALING™ Mobile App. Learn how to get started in a few easy steps. Swipe right to begin.",
                    Image = "onboarding_welcome.png"
                },
                new OnboardingItem
                {
                    Headline = "V.A.C.® THERAPY ORDERS",
                    Caption = "GAIN EFFICIENCY SUPERPOWERS",
                    Description = "Place V.A.C.® Therapy or V.A.C.® Dressing & Supply orders and instantly transmit them to PELDERIO for processing.",
                    Image = "onboarding_orders.png"
                },
                new OnboardingItem
                {
                    Headline = "MANAGE OUTCOMES",
                    Caption = "STREAMLINE YOUR PROCESS",
                    Description = "Send your patient's wound assessments to \r\n PELDERIO for reimbursement and claims \r\n processing.",
                    Image = "onboarding_outcomes.png"
                },
                new OnboardingItem
                {
                    Headline = "CONNECT & CONSULT",
                    Caption = "RECLAIM YOUR TIME",
                    Description = "Contact your local PELDERIO representative to discuss potential treatment options or to request support.",
                    Image = "onboarding_connect.png"
                },
                new OnboardingItem
                {
                    Headline = "PRODUCT NAVIGATOR",
                    Caption = "DISCOVER THE POSSIBILITIES",
                    Description = "Conveniently compare treatment options to identify the optimal path of care for your patient's wound.",
                    Image = "onboarding_product_navigator.png"
                },
                new OnboardingItem
                {
                    Headline = "PRODUCT PORTFOLIO",
                    Caption = "BROADEN YOUR HORIZONS",
                    Description = "Obtain information on the wide range of clinically proven wound therapies and dressings by PELDERIO.",
                    Image = "onboarding_product_portfolio.png"
                },
                new OnboardingItem
                {
                    Headline = "VIDEO TUTORIALS",
                    Caption = "EXPAND YOUR KNOWLEDGE",
                    Description = "Learn about PELDERIO products, dressing application techniques, mechanisms of action, and much more.",
                    Image = "onboarding_videos.png"
                },
                new OnboardingItem
                {
                    Headline = "MANAGE PROFILE",
                    Caption = "PERSONALIZE YOUR EXPERIENCE",
                    Description = "Keep your contact information up-to-date to ensure that your PELDERIO representative can contact you when needed.",
                    Image = "onboarding_profile.png",
                    IsButtonVisible = true
                }
            };
        }

        private const string UnselectedColorMappingDefault = "ffffff = d4d9da; 000000 = ffffff";
        private const string UnselectedColorMappingFirstScreen = "ffffff = d4d9da; 000000 = 1AA0E0";
        private const string SelectededColorMappingTemplate = "ffffff = d4d9da; 000000 = 2d1263";

        /// <summary>
        /// Called with the slide index, and with 0 from Init at start. A dot gets the selected
        /// mapping only when its number equals the index; every other dot gets the default mapping.
        /// Because the string setters skip equal values, moving from slide 2 to slide 3 raises
        /// PropertyChanged for Dot2 and Dot3 only. An index outside 0 to 7 leaves every dot
        /// unselected and both buttons visible.
        /// </summary>
        public void SelectedOnboardingItemChanged(int selectedIndex)
        {
            try
            {
                // Index of the final slide built by GetData; the close and next buttons are hidden
                // there and shown on every other index.
                const int Last = 7;

                var unselectedColorMapping = UnselectedColorMappingDefault;

                Dot0ColorMapping = selectedIndex == 0 ? SelectededColorMappingTemplate : unselectedColorMapping;
                Dot1ColorMapping = selectedIndex == 1 ? SelectededColorMappingTemplate : unselectedColorMapping;
                Dot2ColorMapping = selectedIndex == 2 ? SelectededColorMappingTemplate : unselectedColorMapping;
                Dot3ColorMapping = selectedIndex == 3 ? SelectededColorMappingTemplate : unselectedColorMapping;
                Dot4ColorMapping = selectedIndex == 4 ? SelectededColorMappingTemplate : unselectedColorMapping;
                Dot5ColorMapping = selectedIndex == 5 ? SelectededColorMappingTemplate : unselectedColorMapping;
                Dot6ColorMapping = selectedIndex == 6 ? SelectededColorMappingTemplate : unselectedColorMapping;
                Dot7ColorMapping = selectedIndex == 7 ? SelectededColorMappingTemplate : unselectedColorMapping;


                if (selectedIndex == Last)
                {
                    IsCloseButtonVisible = false;
                    IsNextButtonVisible = false;
                }
                else
                {

                    IsCloseButtonVisible = true;
                    IsNextButtonVisible = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown to the user as an alert with its message instead of
                // propagating.
                CoreMethods.DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// object.Equals on a List compares references, so assigning a newly built list always
        /// notifies, even when its contents are the same.
        /// </summary>
        public List<OnboardingItem> Items
        {
            get { return items; }
            set
            {
                if (object.Equals(items, value))
                    return;

                items = value;
                RaisePropertyChanged("Items");
            }
        }

        private Command close;

        public Command Close
        {
            get { return close; }
            private set
            {
                if (object.Equals(close, value))
                    return;

                close = value;
                RaisePropertyChanged("Close");
            }
        }

        /// <summary>
        /// All eight dot fields start null and are first filled by the call in Init.
        /// </summary>
        string dot0ColorMapping;

        public string Dot0ColorMapping
        {
            get { return dot0ColorMapping; }
            set
            {
                if (dot0ColorMapping == value)
                    return;

                dot0ColorMapping = value;
                RaisePropertyChanged("Dot0ColorMapping");
            }
        }

        string dot1ColorMapping;

        public string Dot1ColorMapping
        {
            get { return dot1ColorMapping; }
            set
            {
                if (dot1ColorMapping == value)
                    return;

                dot1ColorMapping = value;
                RaisePropertyChanged("Dot1ColorMapping");
            }
        }


        string dot2ColorMapping;

        public string Dot2ColorMapping
        {
            get { return dot2ColorMapping; }
            set
            {
                if (dot2ColorMapping == value)
                    return;

                dot2ColorMapping = value;
                RaisePropertyChanged("Dot2ColorMapping");
            }
        }


        string dot3ColorMapping;

        public string Dot3ColorMapping
        {
            get { return dot3ColorMapping; }
            set
            {
                if (dot3ColorMapping == value)
                    return;

                dot3ColorMapping = value;
                RaisePropertyChanged("Dot3ColorMapping");
            }
        }


        string dot4ColorMapping;

        public string Dot4ColorMapping
        {
            get { return dot4ColorMapping; }
            set
            {
                if (dot4ColorMapping == value)
                    return;

                dot4ColorMapping = value;
                RaisePropertyChanged("Dot4ColorMapping");
            }
        }


        string dot5ColorMapping;

        public string Dot5ColorMapping
        {
            get { return dot5ColorMapping; }
            set
            {
                if (dot5ColorMapping == value)
                    return;

                dot5ColorMapping = value;
                RaisePropertyChanged("Dot5ColorMapping");
            }
        }


        string dot6ColorMapping;

        public string Dot6ColorMapping
        {
            get { return dot6ColorMapping; }
            set
            {
                if (dot6ColorMapping == value)
                    return;

                dot6ColorMapping = value;
                RaisePropertyChanged("Dot6ColorMapping");
            }
        }


        string dot7ColorMapping;

        public string Dot7ColorMapping
        {
            get { return dot7ColorMapping; }
            set
            {
                if (dot7ColorMapping == value)
                    return;

                dot7ColorMapping = value;
                RaisePropertyChanged("Dot7ColorMapping");
            }
        }


        /// <summary>
        /// Color is a struct, so the equality check compares colour values, not instances.
        /// </summary>
        Color backgroundColor = IonColors.StartThemeBackgroundColor;

        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set 
            {
                if (backgroundColor == value)
                    return;
                backgroundColor = value;
                RaisePropertyChanged("BackgroundColor");
            }
        }

        /// <summary>
        /// Both buttons start visible, which matches every slide except the last.
        /// </summary>
        bool isCloseButtonVisible = true;
        public bool IsCloseButtonVisible
        {
            get { return isCloseButtonVisible; }
            set
            {
                if (isCloseButtonVisible == value)
                    return;
                isCloseButtonVisible = value;
                RaisePropertyChanged(nameof(IsCloseButtonVisible));
            }
        }

        bool isNextButtonVisible = true;
        public bool IsNextButtonVisible
        {
            get { return isNextButtonVisible; }
            set
            {
                if (isNextButtonVisible == value)
                    return;
                isNextButtonVisible = value;
                RaisePropertyChanged(nameof(IsNextButtonVisible));
            }
        }

        bool isAdditionalHeadlineMarginVisible = true;
        public bool IsAdditionalHeadlineMarginVisible
        {
            get { return isAdditionalHeadlineMarginVisible; }
            set
            {
                if (isAdditionalHeadlineMarginVisible == value)
                    return;
                isAdditionalHeadlineMarginVisible = value;
                RaisePropertyChanged(nameof(IsAdditionalHeadlineMarginVisible));
            }
        }

        /// <summary>
        /// Plain data for one slide. TextColor defaults to "#52676D", and BackgroundColor stays
        /// null for every slide GetData builds, because none of them sets it.
        /// </summary>
        public class OnboardingItem
        {
            public string Headline { get; set; }
            public string Caption { get; set; }
            public string Description { get; set; }
            public string Image { get; set; }
            public string BackgroundColor { get; set; }
            public bool IsButtonVisible { get; set; }
            public string TextColor { get; set; } = "#52676D";
        }

        /// <summary>
        /// Navigation payload read by Init; DisplayName feeds the first headline.
        /// </summary>
        public class Input
        {
            public string DisplayName { get; set; }
            public bool IsModal { get; set; }
        }

    }
}
