/*
 * Represents one purchasable subscription choice, such as a plan for a given number of dogs, with
 * a purchase command gated by a disabled flag. Disable and Enable set the flag and the reason
 * shown to the user together. The flag's setter makes the command re-query CanExecutePurchase, so
 * a bound button is disabled or re-enabled as soon as the state changes.
 */
using AlviVel.Maybe;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models.Purchasing;
using AlviVel.Xamvvm.Core;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.ViewModels.Subscription
{
    public class SubscriptionChangeOption : BasePageModel
    {
        public SubscriptionChangeOption(string productId, int forNumberOfDogs, string displayLabel, bool isSecondaryOption, Maybe<List<Guid>> assignableDogs, Func<object, Task> makePurchase)
        {
            ProductId = productId;
            DisplayLabel = displayLabel;
            ForNumberOfDogs = forNumberOfDogs;
            IsSecondaryOption = isSecondaryOption;
            AssignableDogs = assignableDogs;
            // The caller supplies the purchase delegate; this class only gates it through
            // CanExecutePurchase.
            MakePurchaseCommand = new BaseCommand(makePurchase, CanExecutePurchase);
        }

        public string ProductId { get; }

        public string DisplayLabel { get; set; }

        public int ForNumberOfDogs { get; }

        public Maybe<List<Guid>>AssignableDogs { get; }

        public bool IsDisabled
        {
            get => GetField<bool>();
            private set
            {
                SetField(value);
                ((BaseCommand)MakePurchaseCommand).RaiseCanExecuteChanged();
            }
        }
        public string ReasonForBeingDisabled { get => GetField<string>(); private set => SetField(value); }

        public bool IsSecondaryOption { get; set; }

        public void Disable(string reason)
        {
            IsDisabled = true;
            ReasonForBeingDisabled = reason;
        }

        public void Enable()
        {
            IsDisabled = false;
            // Clearing the reason stops bound labels from showing the old message once the option
            // can be bought again.
            ReasonForBeingDisabled = string.Empty;
        }

        public bool CanExecutePurchase()
        {
            return !IsDisabled;
        }

        public ICommand MakePurchaseCommand { get; }
    }
}
