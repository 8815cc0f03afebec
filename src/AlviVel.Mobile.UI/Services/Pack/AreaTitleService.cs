/*
 * Chooses the dogs tab title from the number of dogs held locally. Exactly one dog gives the
 * singular resource text, and any other count, including zero, gives the plural text. If reading
 * the local dogs throws, the exception is logged and the caller's fallback text is returned
 * instead.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Services.Pack {
    public class AreaTitleService : IAreaTitleService {
        private readonly IDogFacade _dogFacade;
        private readonly ILogger _logger;

        public AreaTitleService(IDogFacade dogFacade, ILogger logger) {
            _dogFacade = dogFacade;
            _logger = logger;
        }

        public async Task<string> GetDogsTitle(string fallback) {
            try {
                var dogs = await _dogFacade.GetFromLocal();
                return GetDisplayTitle(dogs.Count);
            } catch (Exception e) {
                _logger.Log(LogEntry.Error(this, LogData.Create(e)));
            }

            return fallback;
        }

        private static string GetDisplayTitle(int dogCount) {
            return dogCount == 1
                ? DogsResources.DogsParentTabTitleSingular
                : DogsResources.DogsParentTabTitle;
        }
    }
}
