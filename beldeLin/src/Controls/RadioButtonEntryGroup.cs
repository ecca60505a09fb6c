/*
 * Builds a vertical list of labeled radio buttons from a list of picker options, some with a text
 * entry, and keeps the user's choices in two string dictionaries. MainPickerValue holds plain
 * options and EntryValue holds options with typed text. SetOptions creates the buttons, and
 * RegisterEvents must then attach the toggle, text and item handlers; the toggle handler edits one
 * dictionary and assigns it back. Each such assignment sets ValueChanged, whose setter flattens
 * both dictionaries into the Value list that Validate checks. Hiding the control clears all three
 * values and resets every button, and SelectionChanged is raised after each toggle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using beldeLin.Styles;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace beldeLin.Controls
{
    public class RadioButtonEntryGroup : ContentView
    {
        /// <summary>
        /// Uses the fixed small on, off and error label styles for sub labels; only the main label
        /// styles come from the caller. Both constructors end in Init, which must run before
        /// SetOptions or ClearOptions because those use the layout it creates.
        /// </summary>
        public RadioButtonEntryGroup(RadioButtonLabelTypeStyle labelOnTypeStyle,
            RadioButtonLabelTypeStyle labelOffTypeStyle, RadioButtonLabelTypeStyle labelErrorTypeStyle)
        {
            LabelOnTypeStyle = labelOnTypeStyle;
            LabelOffTypeStyle = labelOffTypeStyle;
            LabelErrorTypeStyle = labelErrorTypeStyle;

            SubLabelOnTypeStyle = RadioButtonLabelTypeStyle.RadioButtonOnSmallLabelStyle;
            SubLabelOffTypeStyle = RadioButtonLabelTypeStyle.RadioButtonOffSmallLabelStyle;
            SubLabelErrorTypeStyle = RadioButtonLabelTypeStyle.RadioButtonErrorSmallLabelStyle;
            Init();
        }
        /// <summary>
        /// Same as the three-style constructor, except that the caller also chooses the three sub
        /// label styles.
        /// </summary>
        public RadioButtonEntryGroup(RadioButtonLabelTypeStyle labelOnTypeStyle,
            RadioButtonLabelTypeStyle labelOffTypeStyle, RadioButtonLabelTypeStyle labelErrorTypeStyle,
            RadioButtonLabelTypeStyle sublabelOnTypeStyle, RadioButtonLabelTypeStyle sublabelOffTypeStyle,
            RadioButtonLabelTypeStyle sublabelErrorTypeStyle)
        {
            LabelOnTypeStyle = labelOnTypeStyle;
            LabelOffTypeStyle = labelOffTypeStyle;
            LabelErrorTypeStyle = labelErrorTypeStyle;
            SubLabelOnTypeStyle = sublabelOnTypeStyle;
            SubLabelOffTypeStyle = sublabelOffTypeStyle;
            SubLabelErrorTypeStyle = sublabelErrorTypeStyle;
            Init();
        }
        /// <summary>
        /// When true, turning a plain option on empties MainPickerValue before storing it and
        /// switches off buttons with a different label, so only one answer stays. When false,
        /// answers add up, except for the none and n/a labels.
        /// </summary>
        public bool IsRadioType { get; set; }
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName); // Required
            // Only a change to IsVisible matters here, and only when it becomes false: the group
            // then drops every choice, so a hidden group holds no stale answer.
            if (propertyName == "IsVisible")
            {
                if (!IsVisible)
                {
                    // Each reset sits in its own try, so a failure in one does not stop the
                    // others. Emptying EntryValue and assigning the same instance back goes
                    // through its setter, which sets ValueChanged and so rebuilds Value from the
                    // now empty EntryValue and the current MainPickerValue.
                    try
                    {
                        var alpha = EntryValue;
                        alpha.Clear();
                        EntryValue = alpha;
                    }
                    catch (Exception ex)
                    {
                        var msg = ex.Message + "\n" + ex.StackTrace;
                    }
                    // After this assignment both dictionaries are empty, so the setter rebuilds
                    // Value as an empty list.
                    try
                    {
                        var alpha1 = MainPickerValue;
                        alpha1.Clear();
                        MainPickerValue = alpha1;
                    }
                    catch (Exception ex)
                    {
                        var msg = ex.Message + "\n" + ex.StackTrace;
                    }
                    // Also empties the current Value list in place.
                    try { Value.Clear(); }
                    catch (Exception ex)
                    {
                        var msg = ex.Message + "\n" + ex.StackTrace;
                    }
                    // Every child is switched off and its text entry emptied. A child that is not
                    // a LabeledRadioEntryButton makes the cast throw; the catch absorbs it and the
                    // loop moves on.
                    foreach(View v in layout.Children)
                    {
                        try
                        {
                            var crbGroup = ((LabeledRadioEntryButton)v);
                            if (crbGroup != null)
                            {
                                crbGroup.Value = false;
                                crbGroup.myTextEntryField.Value = string.Empty;
                            }
                            else { continue; }
                        }
                        catch (Exception ex)
                        {
                            var msg = ex.Message + "\n" + ex.StackTrace;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The options last passed to SetOptions, matched by index with LabeledRadioButtons;
        /// FindValue reads both lists by the same index.
        /// </summary>
        private List<PickerOption> PickerOptions;
        /// <summary>
        /// Buttons in display order, the same objects that are added to layout; Init replaces this
        /// list and ClearOptions empties it.
        /// </summary>
        public List<LabeledRadioEntryButton> LabeledRadioButtons = new List<LabeledRadioEntryButton>();
        StackLayout layout;
       
        /// <summary>
        /// Copied into each button when SetOptions creates it. The group's own toggle handler also
        /// checks it to switch the other buttons off.
        /// </summary>
        public bool WithSingleSelection;
        /// <summary>
        /// Image names given to each new button for its selected and unselected look; changing them
        /// later affects only buttons created afterwards.
        /// </summary>
        public string SelectedColorTheme = "BlueCircleSelected.png";
        public string UnSelectedColorTheme = "BlueRingBlank.png";
        /// <summary>
        /// Applied only to the first button, so only the top of the list can hide its separator.
        /// </summary>
        public bool HiddenTopSeparator;

        private RadioButtonLabelTypeStyle LabelOnTypeStyle { get; set; }
        private RadioButtonLabelTypeStyle LabelOffTypeStyle { get; set; }
        private RadioButtonLabelTypeStyle LabelErrorTypeStyle { get; set; }

        private RadioButtonLabelTypeStyle SubLabelOnTypeStyle { get; set; }
        private RadioButtonLabelTypeStyle SubLabelOffTypeStyle { get; set; }
        private RadioButtonLabelTypeStyle SubLabelErrorTypeStyle { get; set; }

        /// <summary>
        /// Passed to each button when it is created.
        /// </summary>
        public Color ThemeColor;

        /// <summary>
        /// Flattened list of every stored answer. The ValueChanged setter writes it and Validate
        /// reads it, so its order follows the order used in that setter.
        /// </summary>
        public BindableProperty ValueProperty =
            BindableProperty.Create<RadioButtonEntryGroup, List<string>>(
                p => p.Value, new List<string>(), BindingMode.TwoWay,
                propertyChanging: (bindable, oldvalue, newvalue) =>
                {
                });
        public static BindableProperty DictionaryValueProperty =
            BindableProperty.Create<RadioButtonEntryGroup, List<RadioButtonSliderValue>>(
                p => p.DictionaryValue, new List<RadioButtonSliderValue>(), BindingMode.TwoWay,
                propertyChanging: (bindable, oldvalue, newvalue) =>
                {
                    var signature = (RadioButtonEntryGroup)bindable;
                    signature.DictionaryValue = newvalue;
                });

        /// <summary>
        /// Options with typed text. Each key is the first two dash parts of the button's
        /// AutomationId, and each value is the key's first part, a dash and the text; for example,
        /// key "12-3" holds "12-pain".
        /// </summary>
        public BindableProperty EntryValueProperty =
            BindableProperty.Create<RadioButtonEntryGroup, Dictionary<string, string>>(
                p => p.EntryValue, new Dictionary<string, string>(), BindingMode.TwoWay,
                propertyChanging: (bindable, oldvalue, newvalue) =>
                {
                });
        /// <summary>
        /// Plain options, keyed like EntryValue but holding the button's label text unchanged.
        /// </summary>
        public BindableProperty MainPickerValueProperty =
            BindableProperty.Create<RadioButtonEntryGroup, Dictionary<string, string>>(
                p => p.MainPickerValue, new Dictionary<string, string>(), BindingMode.TwoWay,
                propertyChanging: (bindable, oldvalue, newvalue) =>
                {
                });
        /// <summary>
        /// The work happens in the property's setter; the stored flag itself only records that a
        /// change happened.
        /// </summary>
        public BindableProperty ValueChangedProperty =
            BindableProperty.Create<RadioButtonEntryGroup, bool>(
                p => p.ValueChanged, false, BindingMode.TwoWay,
                propertyChanging: (bindable, oldvalue, newvalue) =>
                {
                });

        /// <summary>
        /// Builds the empty StackLayout that holds the buttons and makes it the whole content. Zero
        /// margin, padding and spacing let the buttons sit edge to edge, and the group fills its
        /// parent's width.
        /// </summary>
        public void Init()
        {
            // Starts both lists empty; buttons appear only after SetOptions.
            PickerOptions = new List<PickerOption>();
            LabeledRadioButtons = new List<LabeledRadioEntryButton>();

            layout = new StackLayout()
            {
                Spacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
            };

            Content = layout;
            Margin = new Thickness(0);
            Padding = new Thickness(0);
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        /// <summary>
        /// IsEntryList is read at the same index as pickerOptions and must be at least as long. A
        /// value of 1 gives the button a text entry, 2 passes the large flag instead, and any other
        /// value gives a plain option. For example, options A and B with {0, 1} yield a plain A and
        /// an entry field under B. No handlers are attached here, so call RegisterEvents
        /// afterwards.
        /// </summary>
        public void SetOptions(List<PickerOption> pickerOptions,int [] IsEntryList)
        {
            // Detaches handlers from the old buttons and removes them before the new ones are
            // built, so the group never shows two sets.
            ClearOptions();

            // Keeps the caller's list object itself, so FindValue sees any later changes the
            // caller makes to it.
            PickerOptions = pickerOptions;
            for (var i = 0; i < PickerOptions.Count; i++)
            {
                var p = PickerOptions[i];
                var hasInputEntry = IsEntryList[i] == 1;
                var isLrg = IsEntryList[i] == 2;
                var lrb =
                    new LabeledRadioEntryButton(p.Description,
                        LabelOnTypeStyle, LabelOffTypeStyle, LabelErrorTypeStyle, hasInputEntry, isLrg)
                    {
                        WithSingleSelection = WithSingleSelection,
                        SelectedColorTheme = SelectedColorTheme,
                        UnSelectedColorTheme = UnSelectedColorTheme,
                        ThemeColor = ThemeColor
                    };
                LabeledRadioButtons.Add(lrb);


            }
            // The guard stops an empty option list from indexing past the end.
            if (LabeledRadioButtons.Count > 0)
            {
                LabeledRadioButtons[0].HiddenTopSeparator = HiddenTopSeparator;
            }
            // Buttons join the layout only after all are built, in the same order as the options.
            foreach (var r in LabeledRadioButtons)
            {
                layout.Children.Add(r);
            }
        }
        /// <summary>
        /// Returns the button at that index in display order; an index outside the list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public LabeledRadioEntryButton getEntryRadioButton(int pos)
        {
            return LabeledRadioButtons[pos];
        }
        /// <summary>
        /// Switches every button off through its Value. MainPickerValue and EntryValue are not
        /// edited here.
        /// </summary>
        public void SetOff()
        {
            for(var i=0;i<LabeledRadioButtons.Count;i++)
            {
                LabeledRadioButtons[i].Value = false;
            }
        }
        public List<string> Value
        {
            get { return (List<string>)GetValue(ValueProperty); }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Setting ValueChanged first makes its setter rebuild Value from the current dictionaries
        /// before the new one is stored. The callers here mutate the instance they got from the
        /// getter and assign it back, so the rebuilt Value already reflects their edits.
        /// </summary>
        public Dictionary<string, string> EntryValue
        {
            get { return (Dictionary<string, string>)GetValue(EntryValueProperty); }
            set
            {
                ValueChanged = true;
                SetValue(EntryValueProperty, value);
            }
        }
        /// <summary>
        /// Same order as EntryValue's setter: Value is rebuilt first, then the dictionary is
        /// stored.
        /// </summary>
        public Dictionary<string, string> MainPickerValue
        {
            get { return (Dictionary<string, string>)GetValue(MainPickerValueProperty); }
            set
            {
                ValueChanged = true;
                SetValue(MainPickerValueProperty, value);
            }
        }
        /// <summary>
        /// The setter builds Value without looking at the incoming flag: it concatenates the values
        /// of both dictionaries, then stores the flag.
        /// </summary>
        public bool ValueChanged
        {
            get { return (bool)GetValue(ValueChangedProperty); }
            set
            {
                List<string> comms = new List<string>();
                // When MainPickerValue holds the key "Hyperbaric Oxygen-AutoID", entry texts come
                // before picker labels; otherwise picker labels come first. For example, picker
                // {"1-2": "Yes"} and entry {"1-4": "1-pain"} give ["Yes", "1-pain"] when that key
                // is absent.
                if (MainPickerValue != null && MainPickerValue.Count > 0 && MainPickerValue.ContainsKey("Hyperbaric Oxygen-AutoID"))
                {
                    foreach (var x in EntryValue)
                    {
                        comms.Add(x.Value);
                    }
                    foreach (var x in MainPickerValue)
                    {
                        comms.Add(x.Value);
                    }
                }
                else
                {
                    foreach (var x in MainPickerValue)
                    {
                        comms.Add(x.Value);
                    }
                    foreach (var x in EntryValue)
                    {
                        comms.Add(x.Value);
                    }
                }

                // Value gets a new list each time; the old list is not emptied in place.
                Value = comms;
            
                SetValue(ValueChangedProperty, value);
            }
        }
        public List<RadioButtonSliderValue> DictionaryValue
        {
            get { return (List<RadioButtonSliderValue>)GetValue(DictionaryValueProperty); }
            set
            {
                SetValue(DictionaryValueProperty, value);
            }
        }

        /// <summary>
        /// Walks PickerOptions by index and reads the button at the same index, so
        /// LabeledRadioButtons must have at least as many items as PickerOptions. DictionaryValue
        /// is then replaced with a new list.
        /// </summary>
        public void FindValue()
        {
            List<string> list = new List<string>();
            List<RadioButtonSliderValue> disList = new List<RadioButtonSliderValue>();
            for (var i = 0; i < PickerOptions.Count; i++)
            {
                if (LabeledRadioButtons[i].Value)
                {
                    list.Add(PickerOptions[i].Value);
                    
                }
            }

            DictionaryValue = disList;
           
        }

        /// <summary>
        /// UnRegisterEvents must run before the list is cleared, because it walks that list to
        /// detach handlers. In the other order, the removed buttons would keep calling into this
        /// group.
        /// </summary>
        public void ClearOptions()
        {
            UnRegisterEvents();
            layout.Children.Clear();
            LabeledRadioButtons.Clear();
        }

        /// <summary>
        /// Runs when a button is toggled. It applies the group's exclusivity rules, stores the
        /// change in MainPickerValue for buttons without an entry or in EntryValue for buttons with
        /// one, and assigns the dictionary back so Value is rebuilt. Errors in that work are
        /// caught, and FindValue and SelectionChanged still run afterwards.
        /// </summary>
        private void OnCustomRadioButtonToggled(object sender, EventArgs e)
        {
            // In single selection mode, a button that turns on switches all others off; a button
            // turning off leaves the rest alone.
            if (WithSingleSelection)
            {
                var crb = (LabeledRadioEntryButton)sender;

                if (crb.Value)
                {
                    foreach (var radioButton in LabeledRadioButtons)
                    {
                        if (radioButton != crb)
                            radioButton.Value = false;
                    }
                }
            }
            try
            {
                var crbGroup = sender as LabeledRadioEntryButton;
                if (crbGroup != null)
                {
                    // Buttons flagged as having no child store their label text in
                    // MainPickerValue.
                    if (crbGroup.IsRadioGroupHaveNoChild)
                    {
                        var pickerValueList = MainPickerValue;
                        // The key is the first two dash-separated parts of the AutomationId, so
                        // "12-3-opt" becomes "12-3". An id with fewer than two parts throws, and
                        // the outer catch skips the whole update.
                        string autoId = (((Element)crbGroup).AutomationId.Split('-'))[0] + "-" + (((Element)crbGroup).AutomationId.Split('-'))[1];

                        // Turning off removes the button's key; the lookup returns the same key
                        // that ContainsKey found.
                        if (!crbGroup.Value)
                        {
                            if (pickerValueList.ContainsKey(autoId))
                            {
                                var key = pickerValueList
                             .Where(X => X.Key == autoId).FirstOrDefault().Key;
                                pickerValueList.Remove(key);
                            }
                        }
                        else
                        {
                            // Radio mode keeps exactly one entry: the dictionary is emptied, this
                            // label is added, and buttons whose label differs, ignoring case, are
                            // switched off. Emptying first means the Add cannot hit a duplicate
                            // key.
                            if (IsRadioType)
                            {
                                pickerValueList.Clear();

                                pickerValueList.Add(autoId, crbGroup.myLabel.Text);

                                foreach (View v in layout.Children)
                                {
                                    try
                                    {
                                        var crbGroupT = ((LabeledRadioEntryButton)v);
                                        if (crbGroupT != null)
                                        {
                                            if (crbGroupT.myLabel.Text.ToLower() != crbGroup.myLabel.Text.ToLower())
                                            {
                                                crbGroupT.Value = false;
                                            }
                                        }
                                        else { continue; }
                                    }
                                    catch (Exception ex)
                                    {
                                        var msg = ex.Message + "\n" + ex.StackTrace;
                                    }
                                }

                            }
                            else
                            {
                                // Without radio mode, a none or n/a label, compared ignoring case,
                                // is exclusive: it replaces all stored choices and switches off
                                // and empties every other button.
                                if (crbGroup.myLabel.Text.ToLower() == "none" || crbGroup.myLabel.Text.ToLower() == "n/a")
                                {
                                    pickerValueList.Clear();

                                    pickerValueList.Add(autoId, crbGroup.myLabel.Text);
                                    foreach (View v in layout.Children)
                                    {
                                        try
                                        {
                                            var crbGroupT = ((LabeledRadioEntryButton)v);
                                            if (crbGroupT != null)
                                            {
                                                if (crbGroupT.myLabel.Text.ToLower() != "none" && crbGroupT.myLabel.Text.ToLower() != "n/a")
                                                {
                                                    crbGroupT.Value = false;
                                                    crbGroupT.myTextEntryField.Value = string.Empty;
                                                }
                                            }
                                            else { continue; }
                                        }
                                        catch (Exception ex)
                                        {
                                            var msg = ex.Message + "\n" + ex.StackTrace;
                                        }
                                    }
                                }
                                else
                                {
                                    // Any other label is added, or replaces the text under the
                                    // same key; an empty label is not stored. Then any stored none
                                    // or n/a answer is removed and those buttons are switched off,
                                    // so a real choice undoes a none choice.
                                    string key;
                                    if (pickerValueList.ContainsKey(autoId))
                                    {
                                        key = pickerValueList
                                     .Where(X => X.Key == autoId).FirstOrDefault().Key;
                                        pickerValueList[key] = crbGroup.myLabel.Text;
                                    }
                                    else
                                    {
                                        if (crbGroup.myLabel.Text != null)
                                        {
                                            if (!string.IsNullOrEmpty(crbGroup.myLabel.Text))
                                            {
                                                pickerValueList.Add(autoId, crbGroup.myLabel.Text);
                                            }
                                        }
                                    }
                                    // If more than one stored value is none or n/a, only the last
                                    // key found is removed.
                                    var keyT = "";

                                    foreach (var x in pickerValueList)
                                    {
                                        if (x.Value.ToLower() == "none" || x.Value.ToLower() == "n/a")
                                        {
                                            keyT = x.Key;
                                        }
                                    }
                                    foreach (View v in layout.Children)
                                    {
                                        try
                                        {
                                            var crbGroupT = ((LabeledRadioEntryButton)v);
                                            if (crbGroupT != null)
                                            {
                                                if (crbGroupT.myLabel.Text.ToLower() == "none" || crbGroupT.myLabel.Text.ToLower() == "n/a")
                                                {
                                                    crbGroupT.Value = false;
                                                }
                                            }
                                            else { continue; }
                                        }
                                        catch (Exception ex)
                                        {
                                            var msg = ex.Message + "\n" + ex.StackTrace;
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(keyT))
                                    {
                                        pickerValueList.Remove(keyT);
                                    }
                                }
                            }
                        }
                        // Assigning the same instance back runs the setter, which rebuilds Value.
                        MainPickerValue = pickerValueList;
                    }
                    else
                    {
                        // Buttons with an entry first drop any none or n/a choice from
                        // MainPickerValue, in the same way as the plain branch, and then record
                        // their text in EntryValue.
                        var pickerValueList = MainPickerValue;
                        var keyT = "";

                        foreach (var x in pickerValueList)
                        {
                            if (x.Value.ToLower() == "none" || x.Value.ToLower() == "n/a")
                            {
                                keyT = x.Key;
                            }
                        }
                        foreach (View v in layout.Children)
                        {
                            try
                            {
                                var crbGroupT = ((LabeledRadioEntryButton)v);
                                if (crbGroupT != null)
                                {
                                    if (crbGroupT.myLabel.Text.ToLower() == "none" || crbGroupT.myLabel.Text.ToLower() == "n/a")
                                    {
                                        crbGroupT.Value = false;
                                    }
                                }
                                else { continue; }
                            }
                            catch (Exception ex)
                            {
                                var msg = ex.Message + "\n" + ex.StackTrace;
                            }
                        }
                        if (!string.IsNullOrEmpty(keyT))
                        {
                            pickerValueList.Remove(keyT);
                        }
                        MainPickerValue = pickerValueList;
                        // Same two-part key as above. A shorter AutomationId throws here, after
                        // MainPickerValue has already been updated.
                        string autoId = (((Element)crbGroup).AutomationId.Split('-'))[0] + "-" + (((Element)crbGroup).AutomationId.Split('-'))[1];

                        // EntryValue stores entries as "prefix-comment", where prefix is the first
                        // part of the key. For key "12-3" and stored value "12-pain", the working
                        // copy holds "pain". Everything after the first dash is kept, so a comment
                        // such as "a-b" survives whole.
                        var DicDummy = new Dictionary<string, string>();
                        if (EntryValue.Count > 0)
                        {
                            foreach (var x in EntryValue)
                            {
                                if (x.Value.Contains("-"))
                                {
                                    var comment = x.Value.Split(new[] { '-' }, 2)[1];
                                    DicDummy.Add(x.Key, comment);
                                }
                                else
                                {
                                    DicDummy.Add(x.Key, x.Value);
                                }

                            }
                        }

                        // Turning off removes the stored text and empties the button's entry
                        // field.
                        if (!crbGroup.Value)
                        {
                            if (DicDummy.ContainsKey(autoId))
                            {
                                var key = DicDummy
                             .Where(X => X.Key == autoId).FirstOrDefault().Key;
                                DicDummy.Remove(key);

                                crbGroup.myTextEntryField.Value = string.Empty;
                            }
                        }
                        else
                        {
                            // Turning on stores the current field text, replacing any text under
                            // the key; empty text is not added. When the text is null but the
                            // button has a right picker field, the label text is stored instead.
                            if (DicDummy.ContainsKey(autoId))
                            {
                                var key = DicDummy
                             .Where(X => X.Key == autoId).FirstOrDefault().Key;
                                DicDummy[key] = crbGroup.myTextEntryField.Value;
                            }
                            else
                            {
                                if (crbGroup.myTextEntryField.Value != null)
                                {
                                    if (!string.IsNullOrEmpty(crbGroup.myTextEntryField.Value))
                                    {
                                        DicDummy.Add(autoId, crbGroup.myTextEntryField.Value);
                                    }
                                }
                                else if (crbGroup.rightTextPickerField != null)
                                {
                                    DicDummy.Add(autoId, crbGroup.myLabel.Text);
                                }
                            }
                        }

                        // EntryValue is emptied in place and refilled from DicDummy, a separate
                        // copy made above, so no text is lost. Each value gets the first part of
                        // its key as a prefix again: key "12-3" with "pain" becomes "12-pain". The
                        // value "Diabetes" is stored without a prefix.
                        EntryValue.Clear();
                        var disList = EntryValue;
                        if (DicDummy.Count > 0)
                        {
                            foreach (var x in DicDummy)
                            {
                                if (x.Value == "Diabetes")
                                {
                                    disList.Add(x.Key, x.Value);
                                }
                                else
                                {
                                    disList.Add(x.Key, x.Key.Split('-')[0] + "-" + x.Value);
                                }
                            }
                        }
                        // Assigning the dictionary back runs the setter, so Value is rebuilt.
                        EntryValue = disList;
                    }
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message + "\n" + ex.StackTrace;
            }
            // Runs after every toggle, whether or not the update above failed.
            FindValue();
            OnSelectionChanged();
        }


        /// <summary>
        /// Raises SelectionChanged with this group as sender and null event data.
        /// </summary>
        protected void OnSelectionChanged()
        {
            SelectionChanged?.Invoke(this, null);
        }

        public event EventHandler<EventArgs> SelectionChanged;

        /// <summary>
        /// Marks the group as failing validation; Validate sets it.
        /// </summary>
        public static BindableProperty inErrorProperty =
            BindableProperty.Create<RadioButtonEntryGroup, bool>(
                p => p.inError, false, BindingMode.TwoWay,
                propertyChanging: (bindable, oldvalue, newvalue) =>
                {
                    var signature = (RadioButtonEntryGroup)bindable;
                    signature.inError = newvalue;
                });
        public bool inError
        {
            get { return (bool)GetValue(inErrorProperty); }
            set
            {
                SetValue(inErrorProperty, value);
            }
        }
        /// <summary>
        /// Returns false when Value is null. Otherwise the result comes from
        /// ValidateRadioButtonGroup and inError is set to its opposite. For a visible group with
        /// nothing chosen, Value is empty, so the result is false and inError becomes true.
        /// </summary>
        public bool Validate(bool Optional = false)
        {
            inError = !inError;
            var result = true;

            if (Value != null)
            {
                result = ValidateRadioButtonGroup();

                inError = !result;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// A hidden group always passes, since hiding it clears its values; a visible group passes
        /// only when Value holds at least one entry.
        /// </summary>
        private bool ValidateRadioButtonGroup()
        {
            if (!IsVisible)
                return true;
            if (Value.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Call after SetOptions. It attaches each button's own handlers and then this group's
        /// toggle, text and item handlers. A button that throws is skipped and the rest are still
        /// registered. Calling this twice adds each handler twice.
        /// </summary>
        public void RegisterEvents()
        {
            foreach (var rb in LabeledRadioButtons)
            {
                try
                {
                    rb.RegisterEvents();
                    rb.CustomRadioButtonToggled += OnCustomRadioButtonToggled;
                    rb.OnEntryTextChanging += OnEntryTextChanged;
                    rb.OnItemSelecting += OnItemSelected;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Mirror of RegisterEvents; removing a handler that was never added does nothing.
        /// </summary>
        public void UnRegisterEvents()
        {
            foreach (var rb in LabeledRadioButtons)
            {
                try
                {
                    rb.UnRegisterEvents();
                    rb.CustomRadioButtonToggled -= OnCustomRadioButtonToggled;
                    rb.OnEntryTextChanging -= OnEntryTextChanged;
                    rb.OnItemSelecting -= OnItemSelected;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Handles a selection in a button's text field. Unlike the entry handler, it keys
        /// EntryValue by the sender's full AutomationId and stores the value without a prefix. It
        /// edits the dictionary in place without assigning it back, so Value is not rebuilt until
        /// EntryValue or MainPickerValue is next assigned.
        /// </summary>
        private void OnItemSelected(object sender, EventArgs e)
        {
            try
            {
                var crbGroup = sender as TextEntryField;

                var pickerValueList = EntryValue;
                // A non-empty value replaces or adds the entry, and an empty value removes an
                // existing one. A null value, or a sender that is not a TextEntryField, changes
                // nothing.
                if (crbGroup != null && crbGroup.Value != null)
                {
                    if (pickerValueList.ContainsKey(crbGroup.AutomationId))
                    {
                        if (!string.IsNullOrEmpty(crbGroup.Value))
                        {
                            var key = pickerValueList
                         .Where(X => X.Key == crbGroup.AutomationId).FirstOrDefault().Key;
                            pickerValueList[key] = crbGroup.Value;
                        }
                        else
                        {
                            var key = pickerValueList
                         .Where(X => X.Key == crbGroup.AutomationId).FirstOrDefault().Key;
                            pickerValueList.Remove(key);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(crbGroup.Value))
                        {
                            pickerValueList.Add(crbGroup.AutomationId, crbGroup.Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message + "\n" + ex.StackTrace;
            }
        }

        /// <summary>
        /// Handles typing in a button's text field with the same decode, edit and re-encode steps
        /// as the toggle handler, then assigns EntryValue back so Value is rebuilt.
        /// </summary>
        private void OnEntryTextChanged(object sender, EventArgs e)
        {
            try
            {
                var crbGroup = sender as TextEntryField;
                var DicDummy = new Dictionary<string, string>();
                if (EntryValue.Count > 0)
                {
                    foreach (var x in EntryValue)
                    {
                        if (x.Value.Contains("-"))
                        {
                            var comment = x.Value.Split(new[] { '-' }, 2)[1];
                            DicDummy.Add(x.Key, comment);
                        }
                        else
                        {
                            DicDummy.Add(x.Key, x.Value);
                        }
                    }
                }
                // Non-empty text replaces or adds the text under the two-part key, and empty text
                // removes it. With a null sender or null text, the dictionary is re-encoded
                // unchanged.
                if (crbGroup != null && crbGroup.Value != null)
                {
                    string autoId = (((Element)crbGroup).AutomationId.Split('-'))[0] + "-" + (((Element)crbGroup).AutomationId.Split('-'))[1];
                    if (DicDummy.ContainsKey(autoId))
                    {
                        if (!string.IsNullOrEmpty(crbGroup.Value))
                        {
                            var key = DicDummy
                             .Where(X => X.Key == autoId).FirstOrDefault().Key;
                            DicDummy[key] = crbGroup.Value;
                        }
                        else
                        {
                            var key = DicDummy
                             .Where(X => X.Key == autoId).FirstOrDefault().Key;
                            DicDummy.Remove(key);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(crbGroup.Value))
                        {
                            DicDummy.Add(autoId, crbGroup.Value);
                        }
                    }
                }
                // Every value gets its key's prefix again here, with no exception for "Diabetes";
                // for key "12-3" and text "pain" the stored value is "12-pain".
                EntryValue.Clear();
                var disList = EntryValue;
                if (DicDummy.Count > 0)
                {
                    foreach (var x in DicDummy)
                    {
                        disList.Add(x.Key, x.Key.Split('-')[0] + "-" + x.Value);
                    }
                }
                EntryValue = disList;
            }
            catch (Exception ex)
            {
                var msg = ex.Message + "\n" + ex.StackTrace;
            }
        }
    }
}
