/*
 * Supplies the template for the user account page's only panel, the user details panel view model.
 */
using System;
using AlviVel.Mobile.UI.ViewModels.UserAccount.Panels;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.DataTemplateSelectors
{
    public class UserAccountDataTemplateSelector
        : DataTemplateSelector
    {
        #region Public Props

        public DataTemplate UserAccountUserDetailsPanelDataTemplate { get; set; }

        #endregion
        #region Overrides of DataTemplateSelector

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Only UserDetailsPanelViewModel is accepted; null or any other item throws
            // ArgumentException. A new panel type therefore needs its own case and template
            // property here.
            switch (item)
            {
                case UserDetailsPanelViewModel _:
                    return UserAccountUserDetailsPanelDataTemplate;
                default:
                    throw new ArgumentException($"{nameof(item)} provided to {nameof(UserAccountDataTemplateSelector)} is not of an appropriate type", nameof(item));
            }
        }

        #endregion
    }
}
