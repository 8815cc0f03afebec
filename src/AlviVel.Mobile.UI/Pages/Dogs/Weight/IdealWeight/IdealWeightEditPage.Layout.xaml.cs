/*
 * Builds the ideal-weight edit page in code, with no XAML. It first registers converters and
 * styles in the page's resources, because the controls created afterwards take those styles
 * directly. It then stacks a slim header holding cancel and save actions above a scrolling column
 * of weight, weekly-change and unit controls. Those controls are bound to the page model by
 * property name.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Converters;
using AlviVel.Mobile.UI.PageModels.Dogs.Weight.IdealWeight;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views.Library.Navigation;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Pages.Dogs.Weight.IdealWeight
{
    public partial class IdealWeightEditPage : AlviVelBasePage<IdealWeightEditPageModel>
    {
        private CustomEntry txtIdealWeightValue;
        private BoxView idealWeightValueLine;
        private BoxView weeklyWeightChangeValueLine;

        private void InitializeComponent()
        {
            var weightUnitToTextConverter = new WeightUnitToTextConverter();
            var boolToOpacityValueConverter = new BoolToOpacityValueConverter();

            Resources = new ResourceDictionary();
            Resources.Add("WeightUnitToTextConverter", weightUnitToTextConverter);
            Resources.Add("BoolToOpacityValueConverter", boolToOpacityValueConverter);

            var gridStyle = new Style(typeof(Grid));
            gridStyle.Setters.Add(CreateSetter(Grid.RowSpacingProperty, 0d));
            gridStyle.Setters.Add(CreateSetter(Grid.ColumnSpacingProperty, 0d));
            gridStyle.Setters.Add(CreateSetter(View.MarginProperty, new Thickness(10, 0, 10, 0)));
            Resources.Add(gridStyle);

            var entryLabelStyle = new Style(typeof(CustomLabel));
            entryLabelStyle.Setters.Add(CreateSetter(View.MarginProperty, new Thickness(0, 0, 0, 5)));
            entryLabelStyle.Setters.Add(CreateSetter(Label.FontFamilyProperty, Brand.SetIdealWeightLabelFontFamily));
            entryLabelStyle.Setters.Add(CreateSetter(Label.FontSizeProperty, Brand.SetIdealWeightEntryLabelFontSize));
            entryLabelStyle.Setters.Add(CreateSetter(Label.TextColorProperty, TextColours.ReversedNormalText));
            Resources.Add("idealWeightEntryLabel", entryLabelStyle);

            var labelStyle = new Style(typeof(CustomLabel));
            labelStyle.Setters.Add(CreateSetter(View.MarginProperty, new Thickness(0, 0, 0, 5)));
            labelStyle.Setters.Add(CreateSetter(Label.FontFamilyProperty, Brand.SetIdealWeightLabelFontFamily));
            labelStyle.Setters.Add(CreateSetter(Label.FontSizeProperty, Brand.SetIdealWeightLabelFontSize));
            labelStyle.Setters.Add(CreateSetter(Label.TextColorProperty, TextColours.ReversedNormalText));
            Resources.Add("idealWeightLabel", labelStyle);

            var boldLabelStyle = new Style(typeof(CustomLabel));
            boldLabelStyle.Setters.Add(CreateSetter(Label.FontFamilyProperty, Brand.UbuntuBold));
            boldLabelStyle.Setters.Add(CreateSetter(Label.FontSizeProperty, 50d));
            boldLabelStyle.Setters.Add(CreateSetter(Label.TextColorProperty, TextColours.ReversedNormalText));
            boldLabelStyle.Setters.Add(CreateSetter(View.MarginProperty, PlatformThickness(new Thickness(0, -15, 3, -8), new Thickness(0, -14, 3, -7))));
            Resources.Add("idealWeightBoldLabel", boldLabelStyle);

            var entryStyle = new Style(typeof(CustomEntry));
            entryStyle.Setters.Add(CreateSetter(Entry.HorizontalTextAlignmentProperty, TextAlignment.End));
            entryStyle.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Fill));
            entryStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.End));
            entryStyle.Setters.Add(CreateSetter(Entry.FontFamilyProperty, Brand.SetIdealWeightEntryFontFamily));
            entryStyle.Setters.Add(CreateSetter(Entry.FontSizeProperty, 40d));
            entryStyle.Setters.Add(CreateSetter(InputView.KeyboardProperty, Keyboard.Numeric));
            entryStyle.Setters.Add(CreateSetter(Entry.TextColorProperty, TextColours.ReversedNormalText));
            entryStyle.Setters.Add(CreateSetter(View.MarginProperty, PlatformThickness(new Thickness(0, 0, -2, -2), new Thickness(0, 0, 0, -12))));
            Resources.Add("idealWeightEntry", entryStyle);

            var valueStyle = new Style(typeof(CustomLabel));
            valueStyle.Setters.Add(CreateSetter(Label.HorizontalTextAlignmentProperty, TextAlignment.End));
            valueStyle.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Fill));
            valueStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.End));
            valueStyle.Setters.Add(CreateSetter(Label.FontFamilyProperty, Brand.SetIdealWeightEntryFontFamily));
            valueStyle.Setters.Add(CreateSetter(Label.FontSizeProperty, 40d));
            valueStyle.Setters.Add(CreateSetter(Label.TextColorProperty, TextColours.ReversedNormalText));
            valueStyle.Setters.Add(CreateSetter(View.MarginProperty, PlatformThickness(new Thickness(0, 0, 2, -1), new Thickness(0, 0, 2, -2))));
            Resources.Add("idealWeightValue", valueStyle);

            var pickerStyle = new Style(typeof(CustomPicker));
            pickerStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.End));
            pickerStyle.Setters.Add(CreateSetter(CustomPicker.FontSizeProperty, 40d));
            Resources.Add("idealWeightPicker", pickerStyle);

            var lineStyle = new Style(typeof(BoxView));
            lineStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Colours.White));
            lineStyle.Setters.Add(CreateSetter(VisualElement.OpacityProperty, Brand.DisabledOpacityState));
            Resources.Add("idealWeightLine", lineStyle);

            BackgroundColor = Brand.DarkOrange;

            var titleHeader = new TitleHeaderView();
            titleHeader.SetValue(TitleHeaderView.IsSlimHeaderProperty, true);

            var leftContainer = new StackLayout
            {
                Margin = new Thickness(0),
                Spacing = 0,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Start
            };
            var cancelAction = new LeftActionView { AutomationId = "IdealWeightMenuCancelButton" };
            cancelAction.SetValue(LeftActionView.ActionTextProperty, CommonResources.NavigationCancel);
            cancelAction.ActionImageSource = ImageSource.FromFile("Modal/modal_cross.png");
            cancelAction.SetBinding(MR.Gestures.StackLayout.TappingCommandProperty, "CancelCommand");
            leftContainer.Children.Add(cancelAction);
            titleHeader.SetValue(TitleHeaderView.LeftViewProperty, leftContainer);

            var rightContainer = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            var saveAction = new RightActionView();
            saveAction.SetBinding(VisualElement.OpacityProperty, new Binding("IsSaveEnabled", converter: boolToOpacityValueConverter));
            saveAction.SetValue(RightActionView.ActionTextProperty, CommonResources.NavigationSave);
            saveAction.SetValue(RightActionView.ActionImageSourceProperty, ImageSource.FromFile("Modal/modal_tick.png"));
            saveAction.SetBinding(MR.Gestures.StackLayout.TappingCommandProperty, "SaveCommand");
            rightContainer.Children.Add(saveAction);
            titleHeader.SetValue(TitleHeaderView.RightViewProperty, rightContainer);

            var content = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(10, 0, 10, 0)
            };

            var titleLabel = new CustomLabel
            {
                AutomationId = "IdealWeightEditPageTitleLabel",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)FindStaticResource("bodyConditionTitle"),
                TextColor = TextColours.ReversedNormalText,
                Text = DogsResources.IdealWeightMenuTitle
            };
            content.Children.Add(titleLabel);

            var validationLabel = new CustomLabel
            {
                AutomationId = "IdealWeightEditPageValidationLabel",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = labelStyle,
                FontSize = Brand.SetIdealWeightValidationLabelFontSize,
                Margin = PlatformThickness(new Thickness(0, 10, 0, 0), new Thickness(0, 10, 0, -10))
            };
            validationLabel.SetBinding(Label.TextProperty, "ValidationMessage");
            content.Children.Add(validationLabel);

            var idealWeightGrid = CreateValueGrid();

            var idealWeightValueLabel = new CustomLabel
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End,
                Text = DogsResources.SetIdealWeightValueLabel,
                Style = entryLabelStyle
            };
            Grid.SetColumn(idealWeightValueLabel, 0);
            Grid.SetRow(idealWeightValueLabel, 0);
            idealWeightGrid.Children.Add(idealWeightValueLabel);

            txtIdealWeightValue = new CustomEntry
            {
                AutomationId = "DogSetIdealWeightEntry",
                StyleId = "txtIdealWeightValue",
                Style = entryStyle
            };
            Grid.SetColumn(txtIdealWeightValue, 0);
            Grid.SetColumnSpan(txtIdealWeightValue, 2);
            Grid.SetRow(txtIdealWeightValue, 0);
            txtIdealWeightValue.SetBinding(Entry.TextProperty, "IdealWeightValueString");
            idealWeightGrid.Children.Add(txtIdealWeightValue);

            var idealWeightUnitLabel = new CustomLabel
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Style = labelStyle
            };
            Grid.SetColumn(idealWeightUnitLabel, 2);
            Grid.SetRow(idealWeightUnitLabel, 0);
            idealWeightUnitLabel.SetBinding(Label.TextProperty, new Binding("WeightUnit", converter: weightUnitToTextConverter));
            idealWeightGrid.Children.Add(idealWeightUnitLabel);

            idealWeightValueLine = new BoxView
            {
                StyleId = "idealWeightValueLine",
                Style = lineStyle
            };
            Grid.SetColumn(idealWeightValueLine, 0);
            Grid.SetColumnSpan(idealWeightValueLine, 3);
            Grid.SetRow(idealWeightValueLine, 1);
            idealWeightGrid.Children.Add(idealWeightValueLine);

            content.Children.Add(idealWeightGrid);

            var weeklyChangeGrid = CreateValueGrid();

            var weeklyChangeLabel = new CustomLabel
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End,
                Text = DogsResources.SetIdealWeightWeeklyChangeLabel,
                Style = entryLabelStyle
            };
            Grid.SetColumn(weeklyChangeLabel, 0);
            Grid.SetRow(weeklyChangeLabel, 0);
            weeklyChangeGrid.Children.Add(weeklyChangeLabel);

            var weeklyChangeValueLabel = new CustomLabel { Style = valueStyle };
            Grid.SetColumn(weeklyChangeValueLabel, 0);
            Grid.SetColumnSpan(weeklyChangeValueLabel, 2);
            Grid.SetRow(weeklyChangeValueLabel, 0);
            weeklyChangeValueLabel.SetBinding(Label.TextProperty, "WeeklyWeightChangeValueString");
            weeklyChangeGrid.Children.Add(weeklyChangeValueLabel);

            var weeklyChangePicker = new CustomPicker
            {
                AutomationId = "DogSetIdealWeightWeeklyWeightChangePicker",
                Style = pickerStyle
            };
            Grid.SetColumn(weeklyChangePicker, 0);
            Grid.SetColumnSpan(weeklyChangePicker, 2);
            Grid.SetRow(weeklyChangePicker, 0);
            weeklyChangePicker.SetValue(CustomPicker.HideSelectedTextProperty, true);
            weeklyChangePicker.SetBinding(Picker.ItemsSourceProperty, "WeeklyWeightChangeOptions");
            weeklyChangePicker.SetBinding(Picker.SelectedItemProperty, "WeeklyWeightChangeSelectedText");
            weeklyChangeGrid.Children.Add(weeklyChangePicker);

            var percentLabel = new CustomLabel
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Style = labelStyle,
                Text = "%"
            };
            Grid.SetColumn(percentLabel, 2);
            Grid.SetRow(percentLabel, 0);
            weeklyChangeGrid.Children.Add(percentLabel);

            weeklyWeightChangeValueLine = new BoxView
            {
                StyleId = "weeklyWeightChangeValueLine",
                Style = lineStyle
            };
            Grid.SetColumn(weeklyWeightChangeValueLine, 0);
            Grid.SetColumnSpan(weeklyWeightChangeValueLine, 3);
            Grid.SetRow(weeklyWeightChangeValueLine, 1);
            weeklyChangeGrid.Children.Add(weeklyWeightChangeValueLine);

            content.Children.Add(weeklyChangeGrid);

            var unitButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(30),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var kgButton = new ToggleButton
            {
                AutomationId = "DogSetIdealWeightKgButton",
                Style = (Style)FindStaticResource("ToggleButton")
            };
            kgButton.SetValue(ToggleButton.PositionProperty, PositionType.Left);
            kgButton.SetValue(Button.TextProperty, CommonResources.UnitsKilogram);
            kgButton.SetBinding(Button.CommandProperty, "KgCommand");
            kgButton.SetBinding(VisualElement.OpacityProperty, new Binding("IsKgSelected", converter: boolToOpacityValueConverter));
            unitButtons.Children.Add(kgButton);

            var lbButton = new ToggleButton
            {
                AutomationId = "DogSetIdealWeightLbButton",
                Style = (Style)FindStaticResource("ToggleButton")
            };
            lbButton.SetValue(ToggleButton.PositionProperty, PositionType.Right);
            lbButton.SetValue(Button.TextProperty, CommonResources.UnitsPound);
            lbButton.SetBinding(Button.CommandProperty, "LbCommand");
            lbButton.SetBinding(VisualElement.OpacityProperty, new Binding("IsLbSelected", converter: boolToOpacityValueConverter));
            unitButtons.Children.Add(lbButton);

            content.Children.Add(unitButtons);

            var aimPromptLine1 = new CustomLabel
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Style = labelStyle
            };
            aimPromptLine1.SetBinding(VisualElement.IsVisibleProperty, "IsChangeRateCalculated");
            aimPromptLine1.SetBinding(Label.TextProperty, "IdealWeightAimPromptLine1");
            content.Children.Add(aimPromptLine1);

            var changeRateContainer = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };
            changeRateContainer.SetBinding(VisualElement.IsVisibleProperty, "IsChangeRateCalculated");

            var changeRateLabel = new CustomLabel
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Style = boldLabelStyle
            };
            changeRateLabel.SetBinding(Label.TextProperty, "ActualWeightChangeRateString");
            changeRateContainer.Children.Add(changeRateLabel);

            var changeRateUnitLabel = new CustomLabel
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End,
                Style = labelStyle,
                Margin = PlatformThickness(new Thickness(0, 0, 0, 2), new Thickness(0, 0, 0, 3))
            };
            changeRateUnitLabel.SetBinding(Label.TextProperty, new Binding("WeightUnit", converter: weightUnitToTextConverter));
            changeRateContainer.Children.Add(changeRateUnitLabel);

            content.Children.Add(changeRateContainer);

            var aimPromptLine2 = new CustomLabel
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Style = labelStyle,
                Text = DogsResources.SetIdealWeightAimPromptLine2
            };
            aimPromptLine2.SetBinding(VisualElement.IsVisibleProperty, "IsChangeRateCalculated");
            content.Children.Add(aimPromptLine2);

            var leadImage = new Image
            {
                VerticalOptions = LayoutOptions.End,
                Source = ImageSource.FromFile("Patch/patch_lead.png"),
                WidthRequest = 190,
                Margin = new Thickness(0, 20, 0, 0)
            };
            leadImage.SetBinding(VisualElement.IsVisibleProperty, "IsChangeRateCalculated");
            content.Children.Add(leadImage);

            var scrollView = new ScrollView { Content = content };

            var root = new StackLayout();
            root.Children.Add(titleHeader);
            root.Children.Add(scrollView);

            Content = root;
        }

        private static Setter CreateSetter(BindableProperty property, object value)
        {
            return new Setter { Property = property, Value = value };
        }

        /// <summary>
        /// Picks the margin for the running platform; any platform other than iOS or Android gets a
        /// zero thickness.
        /// </summary>
        private static Thickness PlatformThickness(Thickness iOS, Thickness android)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return iOS;
                case Device.Android:
                    return android;
                default:
                    return default(Thickness);
            }
        }

        /// <summary>
        /// Columns split 2:1 for the label and value, with an auto-width third column for the unit;
        /// the 2-unit second row holds the underline BoxView.
        /// </summary>
        private static Grid CreateValueGrid()
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            return grid;
        }

        /// <summary>
        /// Checks the page's own resources first, then the application's; returns null when neither
        /// has the key, so callers casting to Style get null.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            object applicationValue = null;
            Application.Current?.Resources.TryGetValue(key, out applicationValue);
            return applicationValue;
        }
    }
}
