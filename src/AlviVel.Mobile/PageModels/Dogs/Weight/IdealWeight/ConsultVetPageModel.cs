/*
 * Continue pushes the ideal-weight menu page, taken from the page cache, onto this page's stack.
 * The cancel behaviour comes from the base page model.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.ViewModels;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight
{
    public class ConsultVetPageModel : IdealWeightBasePageModel
    {
        public ConsultVetPageModel()
        {
            ContinueCommand = BaseCommand.FromTask(t => Continue());
        }

        public ICommand ContinueCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        private async Task Continue()
        {
            IdealWeightMenuPageModel newPageModel = new IdealWeightMenuPageModel();
            var newPage = this.GetPageFromCache(newPageModel);
            await this.PushPageAsync(newPage);
        }
    }
}
