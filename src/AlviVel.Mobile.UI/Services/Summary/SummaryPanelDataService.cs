/*
 * Abstract base that holds a mapper and the application state for derived summary panel services
 * to use through protected fields.
 */
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Summary.Interfaces;

namespace AlviVel.Mobile.UI.Services.Summary
{
    public abstract class SummaryPanelDataService
    {
        protected readonly IMap _mapper;
        protected readonly IApplicationState _applicationState;

        public SummaryPanelDataService(IMap mapper, IApplicationState applicationState)
        {
            _mapper = mapper;
            _applicationState = applicationState;
        }
    }
}
