/*
 * Base page model for the ideal-weight pages, giving each one a cancel command that leaves the
 * modal flow.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Logging;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight
{
    public class IdealWeightBasePageModel : AlviVelPageModel
    {
        public IdealWeightBasePageModel()
        {
            CancelCommand = BaseCommand.FromTask(t => CancelModal());
        }

        public ICommand CancelCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Pops the modal page first, then pops the remaining pages to the root. If that second
        /// step throws InvalidOperationException, a wrapping exception that names this page model
        /// is logged, and throw rethrows the original exception.
        /// </summary>
        protected async Task CancelModal()
        {
            await this.PopModalPageAsync();
            try
            {
                await this.PopPagesToRootAsync(false, false);
            }
            catch (InvalidOperationException invalidOperationException)
            {
                var improvedException = new InvalidOperationException($"InvalidOperationException calling PopPagesToRootAsync from {this}", invalidOperationException);
                L.Log(LogLevel.Error, this, LogData.Create(improvedException));
                throw;
            }
        }
    }
}
