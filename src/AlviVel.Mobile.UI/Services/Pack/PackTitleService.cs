/*
 * Chooses the title of the pack area from the number of locally stored dogs. Exactly one dog gives
 * the singular resource text, and any other count gives the plural one. If loading the dogs
 * throws, the exception is logged and the caller's fallback is returned.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Services.Pack
{
    public class PackTitleService : IPackTitleService
    {
        private readonly IDogFacade _dogFacade;
        private readonly ILogger _logger;

        public PackTitleService(
            IDogFacade dogFacade,
            ILogger logger)
        {
            _dogFacade = dogFacade;
            _logger = logger;
        }

        public async Task<string> GetPackAreaTitle(string fallback)
        {
            try
            {
                var dogs = await _dogFacade.GetFromLocal();

                return GetDisplayTitle(dogs.Count);
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(e)));
            }

            // Reached only after the catch block has logged a failure.
            return fallback;
        }

        private string GetDisplayTitle(int dogCount)
        {
            // Zero takes the plural text, the same as two or more. Only a count of exactly 1 picks
            // the singular.
            return dogCount == 1
                ? DogsResources.DogsParentTabTitleSingular
                : DogsResources.DogsParentTabTitle;
        }
    }
}
