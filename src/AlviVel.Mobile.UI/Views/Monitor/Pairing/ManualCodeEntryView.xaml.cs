/*
 * Exposes three commands, a text value and two flags as bindable properties, so a hosting page can
 * bind them to this view. Each public property only casts and forwards to its BindableProperty
 * field. The text-changed handler rewrites whatever is typed into the code entry in uppercase.
 */
using System;
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Monitor.Pairing
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ManualCodeEntryView
	{
		/// <summary>
		/// Each field is created by the helper from a lambda that selects its wrapper property
		/// below. That wrapper must read and write this same field.
		/// </summary>
		public static BindableProperty SubmitManualEntryCommandProperty =
			BindablePropertyCreator.Create<ManualCodeEntryView,ICommand>(self => self.SubmitManualEntryCommand);

		public static BindableProperty DoneButtonCommandProperty =
			BindablePropertyCreator.Create<ManualCodeEntryView,ICommand>(self => self.DoneButtonCommand);
		
		public static BindableProperty ScanCodeCommandProperty =
			BindablePropertyCreator.Create<ManualCodeEntryView,ICommand>(self => self.ScanCodeCommand);

		public static BindableProperty ManualEntryTextProperty =
			BindablePropertyCreator.Create<ManualCodeEntryView,string>(self => self.ManualEntryText);
		
		public static BindableProperty AttachingProperty =
			BindablePropertyCreator.Create<ManualCodeEntryView,bool>(self => self.Attaching);
		
		public static BindableProperty ManualModeProperty =
			BindablePropertyCreator.Create<ManualCodeEntryView,bool>(self => self.ManualMode);

		public ICommand DoneButtonCommand
		{
			get => (ICommand) GetValue(DoneButtonCommandProperty);
			set => SetValue(DoneButtonCommandProperty, value);
		}

		public ICommand ScanCodeCommand
		{
			get => (ICommand) GetValue(ScanCodeCommandProperty);
			set => SetValue(ScanCodeCommandProperty, value);
		}

		public ICommand SubmitManualEntryCommand
		{
			get => (ICommand) GetValue(SubmitManualEntryCommandProperty);
			set => SetValue(SubmitManualEntryCommandProperty, value);
		}

		public string ManualEntryText
		{
			get => (string) GetValue(ManualEntryTextProperty);
			set => SetValue(ManualEntryTextProperty, value);
		}

		public bool Attaching
		{
			get => (bool) GetValue(AttachingProperty);
			set => SetValue(AttachingProperty, value);
		}

		public bool ManualMode
		{
			get => (bool) GetValue(ManualModeProperty);
			set => SetValue(ManualModeProperty, value);
		}
		
		public ManualCodeEntryView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Uses the current culture's uppercasing, so "ab1" becomes "AB1", and null text stays
		/// null. Writing Text raises TextChanged again, but that pass only reassigns text that is
		/// already uppercase.
		/// </summary>
		private void ManualCodeEntry_OnTextChanged(object sender, TextChangedEventArgs e)
		{
			((Controls.CustomEntry) sender).Text = e.NewTextValue?.ToUpper();
		}
	}
}
