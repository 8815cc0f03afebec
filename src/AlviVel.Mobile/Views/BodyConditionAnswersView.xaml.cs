/*
 * Renders a question's answers as tappable rounded white frames stacked in this layout, rebuilding
 * them whenever the Answers property is given a new collection. Each answer becomes a frame
 * holding two auto-fitting orange labels: its summary, then " - " and its full text. Tapping a
 * frame runs SelectAnswerCommand with that answer's view model as the parameter. The command is
 * read only while the rows are built, so it must be set before Answers for the taps to reach it.
 */
using System.Windows.Input;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.ViewModels;
using Xamarin.Forms;

namespace AlviVel.Mobile.Views
{
    public class BodyConditionAnswersView : StackLayout
    {                
        public static readonly BindableProperty QuestionProperty =
            BindableProperty.Create(nameof(BodyConditionAnswersView.Answers), typeof(BodyConditionQuestionViewModel),
                typeof(BodyConditionAnswersView), null);
        
        /// <summary>
        /// Only assigning a new collection reaches OnAnswersCollectionChanged, because no
        /// CollectionChanged handler is attached. Items added to or removed from the same
        /// collection do not rebuild the rows.
        /// </summary>
        public static readonly BindableProperty AnswersProperty = 
            BindableProperty.Create(nameof(Answers), typeof(FastObservableCollection<BodyConditionAnswerViewModel>), typeof(BodyConditionAnswersView), null, propertyChanged: OnAnswersCollectionChanged);
        
        /// <summary>
        /// This is copied onto each tap recognizer while the rows are built. Changing it later does
        /// not reach existing rows until Answers is set again.
        /// </summary>
        public static readonly BindableProperty SelectAnswerCommandProperty = 
            BindableProperty.Create(nameof(SelectAnswerCommand), typeof(ICommand), typeof(BodyConditionAnswersView));

        public BodyConditionAnswersView()
        {           
        }

        public BodyConditionQuestionViewModel Question
        {
            get => (BodyConditionQuestionViewModel) GetValue(QuestionProperty);
            set => SetValue(QuestionProperty, value);
        }
        
        public FastObservableCollection<BodyConditionAnswerViewModel> Answers
        {
            get => (FastObservableCollection<BodyConditionAnswerViewModel>) GetValue(AnswersProperty);
            set => SetValue(AnswersProperty, value);
        }

        public ICommand SelectAnswerCommand
        {
            get => (ICommand) GetValue(SelectAnswerCommandProperty);
            set => SetValue(SelectAnswerCommandProperty, value);
        }

        /// <summary>
        /// Builds one Frame per answer from scratch, in the collection's order, and makes them the
        /// view's only children.
        /// </summary>
        private static void OnAnswersCollectionChanged(BindableObject bindable, object oldValue,
            object newValue)
        {
            if (!(bindable is BodyConditionAnswersView view))
            {
                return;
            }
            
            // If the new value is null or another type, the method returns before clearing, so the
            // previous rows stay on screen.
            if (!(newValue is FastObservableCollection<BodyConditionAnswerViewModel> answers))
            {
                return;
            }

            // Clearing first keeps rows from an earlier collection from piling up when Answers is
            // replaced.
            view.Children.Clear();

            foreach (var answer in answers)
            {
                // The summary label hugs the end of its space and the full-text label hugs the
                // start, so the two texts meet in the middle of this centered row.
                var answerLabelLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    Spacing = 0,
                    Margin = 5,
                    BackgroundColor = Color.White,
                    Children =
                    {                     
                        new AutoFitLabel            
                        {
                            Style =  Application.Current.Resources["bodyConditionContentText"] as Style,
                            FontFamily = Theme.Brand.BodyConditionContentBoldFontFamily,
                            HorizontalOptions = LayoutOptions.End,
                            HorizontalTextAlignment = TextAlignment.End,
                            VerticalOptions = LayoutOptions.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            Text = answer.ContentSummary,
                            TextColor = Theme.Brand.DarkOrange,
                            AdjustFontSizeToFit = true,
                            LineHeight = 1.0f
                        },
                        new AutoFitLabel
                        {
                            Style =  Application.Current.Resources["bodyConditionContentText"] as Style,
                            HorizontalOptions = LayoutOptions.Start,
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalOptions = LayoutOptions.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            Text = " - " + answer.ContentFull,
                            TextColor = Theme.Brand.DarkOrange,
                            AdjustFontSizeToFit = true,
                            LineHeight = 1.0f
                        },
                    },
                };
                
                // PlatformHelper.ForPlatform picks the frame's top and bottom padding from 5.0 and
                // 8.0, so it differs by platform.
                var padding = PlatformHelper.ForPlatform(5.0, 8.0);

                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "TapCommand");
                // CommandParameter carries the answer itself, so the command learns which row was
                // tapped.
                tapGestureRecognizer.Command = view.SelectAnswerCommand;
                tapGestureRecognizer.CommandParameter = answer;

                // The AutomationId comes from the answer's Id. For example, an Id of 3 gives
                // "BodyConditionAnswersViewAnswer3", which lets UI tests find each row.
                var answerLayout = new Frame
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    AutomationId = $"BodyConditionAnswersViewAnswer{answer.Id}",
                    HasShadow = false,
                    CornerRadius = 22,
                    BackgroundColor = Color.White,
                    Margin = new Thickness(20, 0, 20, 15),
                    Padding = new Thickness(0, padding, 0, padding),
                    Content = answerLabelLayout,
                    GestureRecognizers =
                    {
                        tapGestureRecognizer
                    }                    
                };

                view.Children.Add(answerLayout);
            }
        }
    }
}
