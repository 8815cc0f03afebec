/*
 * Base for statistics panels that fetch one result and build themselves from it. LoadData sets
 * Loading, asks the subclass for data, and on success passes the unwrapped data to Initialise
 * before marking Complete. An unsuccessful result or any thrown exception marks Failed, and
 * exceptions are logged.
 */
using AlviVel.Common.Logging;
using AlviVel.Mobile.UI.Services.State;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels
{
    public abstract class StatisticsPanelViewModel<TDtoType> : AlviVelPageModel
    {
        protected StatisticsPanelViewModel()
        {
        }

        protected abstract Task<Common.Shared.Monad.Result<TDtoType>> GetRequiredData();
        protected abstract Task Initialise(TDtoType input);

        public virtual async Task LoadData()
        {
            LoadingState = LoadingState.Loading;
            try
            {
                Common.Shared.Monad.Result<TDtoType> response = await GetRequiredData();
                if (response.Succeeded)
                {
                    // Data is treated as present whenever Succeeded is true. If Initialise throws,
                    // the catch sets Failed, so Complete is never reached.
                    await Initialise(response.Data!.Value);
                    LoadingState = LoadingState.Complete;
                }
                else
                {
                    LoadingState = LoadingState.Failed;
                }
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex)));
                LoadingState = LoadingState.Failed;
            }
        }

        public LoadingState LoadingState { get => GetField<LoadingState>(); set => SetField(value); }
    }
}
