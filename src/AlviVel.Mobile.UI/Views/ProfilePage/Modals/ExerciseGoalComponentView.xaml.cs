/*
 * Code-behind for an exercise goal editor: the button preselects the current goal in a picker and
 * opens it, and a pick stores the chosen value as the overridden goal. Both handlers act only when
 * the BindingContext is an ExerciseGoalComponentViewModel and queue their work on the main thread.
 */
using System;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExerciseGoalComponentView : ProfileComponentContentBaseView
    {
        public ExerciseGoalComponentView()
        {
            InitializeComponent();
        }

        private void SetMyOwnGoalButton_Clicked(object sender, EventArgs e)
        {
            if (BindingContext is ExerciseGoalComponentViewModel viewModel)
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Preselects the overridden goal if one is set, otherwise the recommended
                    // goal.
                    GoalPicker.SelectedItem =
                        viewModel.IsGoalOverridden
                            ? viewModel.OverriddenExerciseGoal
                            : viewModel.RecommendedExerciseGoal;
                    GoalPicker.Focus();
                });
        }

        private void GoalPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (BindingContext is ExerciseGoalComponentViewModel viewModel)
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Null or non-integer items fail this pattern match, so clearing the selection
                    // leaves the stored goal unchanged.
                    if (GoalPicker.SelectedItem is int goal)
                        viewModel.OverriddenExerciseGoal = goal;
                });
        }
    }
}
