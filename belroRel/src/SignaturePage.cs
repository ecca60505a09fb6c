/*
 * Collects a handwritten signature on a pad and, when the user sends a non-blank drawing, stores
 * it as JPEG bytes in App.SessionState.Signature before closing the page. The constructor builds
 * the controls and clears any earlier signature. SetPhoneLayout stacks the controls vertically.
 * The button pair's click event, wired in RegisterEvents and removed in UnRegisterEvents, sends
 * index 0 to saving and index 1 to cancelling. While the page is shown, and only if the session
 * has not timed out, the master page's swipe gesture is switched off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using beldeLin.Controls;
using beldeLin.Languages;
using beldeLin.Styles;

using beldeLin.Controls.Views;

namespace belroRel
{
	public class SignaturePage : iOnHEALINGBasePage
	{
		/// <summary>
		/// Text keys that are either passed to Internationalization.Translate or handed to the
		/// header controls.
		/// </summary>
		private const string SignatureTitle = "SignatureTitle";
		private const string SignatureBackTitle = "SignatureBackTitle";
		private const string SignatureInfoHeader = "SignatureInfoHeader";
		private const string SignaturePadSignHere = "SignaturePadSignHere";
		private const string SignatureSubmit = "SignatureSubmit";
		private const string SignaturePadClear = "SignaturePadClear";
		private const string SignaturePadPromt = "SignaturePadPromt";

		InfoHeader Header;
		SignaturePad.Forms.SignaturePadView SignatureView;
		ButtonPair btnOKCancel;
		Header SignHere;
		Header SignerPrompt;

		public SignaturePage(string _prompt, Xamarin.Forms.Color _ThemeColor)
		{
			ThemeColor = _ThemeColor;

			TransitionAnimationType = AnimationType.None;
			Title = Internationalization.Translate(SignatureTitle);
			NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(SignatureBackTitle));

			Header = new InfoHeader(SignatureInfoHeader, "InformationHelp.png");
			SignHere = new Header(SignaturePadSignHere, true, LabelTypeStyle.Header, LabelTypeViewStyle.Dark);

			// The pad's background is white and so are its signature line, caption and prompt, and
			// the prompt and caption texts are empty, so only the strokes and the Clear text can
			// be seen.
			SignatureView = new SignaturePad.Forms.SignaturePadView()
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.White,
				StrokeColor = IonColors.EntryColor,
				SignatureLineColor = Color.White,
				CaptionTextColor = Color.White,
				PromptTextColor = Color.White,
				ClearTextColor = IonColors.EntryCaptionColor,
				StrokeWidth = 1f,
				ClearText = Internationalization.Translate(SignaturePadClear),
				PromptText = "",
				CaptionText = "",
				InputTransparent = false,
				IsEnabled = true,
				IsVisible = true,
				AutomationId = "SignatureView",
				Margin = new Thickness(8, 5),
			};

			SignerPrompt = new Header(_prompt, false, LabelTypeStyle.Header, LabelTypeViewStyle.Dark);

			// OnOKCancelClicked saves for button index 0 and cancels for index 1.
			btnOKCancel = new ButtonPair(ButtonTypeStyle.Cancel, "SEND", "Cancel")
			{
				BackgroundColor = ThemeColor,
				HeightRequest = Device.OnPlatform(55, 55, 55),
				Margin = 0,
				Padding = 0,
			};

			Setlayout();

			// Callers that read Signature after this page closes see either a newly saved image or
			// null, never a value left from an earlier visit.
			App.SessionState.Signature = null;
		}

		public override void SetTabletLayout()
		{
			base.SetTabletLayout();
		}

		public override void SetPhoneLayout()
		{
			base.SetPhoneLayout();

			StackLayout _Contents = new StackLayout()
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.Transparent,
				Orientation = StackOrientation.Vertical,
				Padding = 0,
				Spacing = 0,
				Margin = 0,
				Children =
				{
					new ContentView { HeightRequest = 10 },  // create space between the bottom line of the menubar and this header.
					new ContentFrame(new List<View>() { Header })
					{
						SetBackgroundColor = ThemeColor,
						VerticalOptions = LayoutOptions.Fill,
					},

					SignHere,
					SignatureView,
					SignerPrompt,
					new ContentView { HeightRequest = 25 },

					btnOKCancel,
					SetiPhoneXFooter(),
				}
			};

			Content = _Contents;
		}

		/// <summary>
		/// This is async void, so the caller does not wait for the image to be built. On a blank
		/// pad Signature stays null and the page still closes.
		/// </summary>
		async public void OnSaveSignature(object sender, EventArgs e)
		{
			// Save the signature as a JPEG image
			var settings = new SignaturePad.Forms.ImageConstructionSettings()
			{
				StrokeColor = IonColors.EntryColor,
				BackgroundColor = Color.White,
				StrokeWidth = 1f,
			};

			if(!SignatureView.IsBlank) {
				Stream str = await SignatureView.GetImageStreamAsync(SignaturePad.Forms.SignatureImageFormat.Jpeg, settings);
				// The buffer is sized from str.Length and filled with a single Read call.
				byte[] buffer = new byte[str.Length];
				str.Read(buffer, 0, buffer.Length);
				App.SessionState.Signature = buffer;
			}
			ClosePage();
		}

		public void OnCancelSignature(object sender, EventArgs e)
		{
			// Clears the value even if an earlier send had stored one.
			App.SessionState.Signature = null;
			ClosePage();
		}

		public void OnOKCancelClicked(object sender, ButtonPairClickedEventArgs e)
		{
			// Any other index does nothing.
			if (e.ButtonIndex == 0) {
				OnSaveSignature(sender, null);
				return;
			}
			if (e.ButtonIndex == 1) {
				OnCancelSignature(sender, null);
				return;
			}
		}

		public override void RegisterEvents()
		{
			base.RegisterEvents();

			if (btnOKCancel != null)
			{
				btnOKCancel.RegisterEvents();
				// Each attach here is matched by a removal in UnRegisterEvents, which stops the
				// handler from being attached twice and running twice per click.
				btnOKCancel.OnCustomClicked += OnOKCancelClicked;
			}
		}

		public override void UnRegisterEvents()
		{
			base.UnRegisterEvents();

			if (btnOKCancel != null)
			{
				btnOKCancel.UnRegisterEvents();
				btnOKCancel.OnCustomClicked -= OnOKCancelClicked;
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();             // This is required: do not remove

			// After a timeout, the colour theme and the gesture setting are left unchanged.
			if (!beldeLin.Utilities.AppSettings.AppSettings.TimedOut)
			{
				SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
				// Stops the master menu from being opened by a swipe while this page is shown.
				App.MasterPage.IsGestureEnabled = false;
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();      // This is required: do not remove

			if (!beldeLin.Utilities.AppSettings.AppSettings.TimedOut)
			{
				// Turns the master page gesture back on, matching OnAppearing, with the same
				// timeout condition.
				App.MasterPage.IsGestureEnabled = true;
			}
		}
	}
}
