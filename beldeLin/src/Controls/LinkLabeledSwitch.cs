/*
 * A switch whose label can also be tapped as a link. It adds a tap recognizer to the inherited
 * label and sets the label's AutomationId and StyleId to the linked field id. The tap handler is
 * attached and detached alongside the base switch events, and each tap raises OnLinkClicked.
 */
using System;
using Xamarin.Forms;
using beldeLin.Styles;

namespace beldeLin.Controls
{
    public class LinkLabeledSwitch : LabeledSwitch
    {
        private TapGestureRecognizer tapGestureRecognizer;
        public LinkLabeledSwitch(string _NonLinkedFieldId, string _LinkedFieldId, SwitchLabelTypeStyle labelOnTypeStyle, SwitchLabelTypeStyle labelOffTypeStyle, SwitchLabelTypeStyle labelErrorTypeStyle) : base(_NonLinkedFieldId, _LinkedFieldId, labelOnTypeStyle, labelOffTypeStyle, labelErrorTypeStyle)
        {
            tapGestureRecognizer = new TapGestureRecognizer();
            myLabel.GestureRecognizers.Add(tapGestureRecognizer);
            myLabel.AutomationId = _LinkedFieldId;
            myLabel.StyleId = _LinkedFieldId;
        }

        public override void RegisterEvents()
        {
            base.RegisterEvents();
            // The null guard lets this run even if it is called before the constructor body has
            // created the recognizer.
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped += OnTapped;
        }
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped -= OnTapped;
        }
        public event EventHandler<EventArgs> OnLinkClicked;

        /// <summary>
        /// Re-raises the tap with this control as sender, so subscribers get the switch rather than
        /// the recognizer.
        /// </summary>
        public void OnTapped(object sender, EventArgs e)
        {
            OnLinkClicked?.Invoke(this, e);
        }
    }
}
