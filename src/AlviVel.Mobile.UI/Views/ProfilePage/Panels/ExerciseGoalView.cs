namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels
{
    /// <summary>
    /// The exercise goal view under the name the profile panels' XAML uses for it.
    /// </summary>
    public class ExerciseGoalView : Views.ExerciseGoalView
    {
    }
}
