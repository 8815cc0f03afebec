/*
 * Shows a policy's schedule, which arrives as a string that is either an absolute URL or
 * Base64-encoded PDF data. A URL is handed to the URL service to open on the device. Any other
 * string is decoded, saved through the PDF storage under the policy number, and the saved file
 * path is passed to the display helper.
 */
using System;
using System.Threading.Tasks;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;

namespace AlviVel.Mobile.UI.Utilities
{
    public class ScheduleHandler : IScheduleHandler
    {
        private readonly IPdfStorage _pdfStorage;
        private readonly IPdfDisplayHelper _pdfDisplayHelper;
        private readonly IOpenUrlService _openUrlService;

        public ScheduleHandler(IPdfStorage pdfStorage, IPdfDisplayHelper pdfDisplayHelper, IOpenUrlService openUrlService)
        {
            _pdfStorage = pdfStorage;
            _pdfDisplayHelper = pdfDisplayHelper;
            _openUrlService = openUrlService;
        }

        public async Task DisplaySchedule(Policy.Detailed activePolicy)
        {
            await activePolicy.Schedule.Do(async scheduleString =>
            {
                if (Uri.TryCreate(scheduleString, UriKind.Absolute, out var uriResult))
                {
                    await _openUrlService.OpenOnDevice(uriResult);

                    // Returning here keeps a URL from falling through to Base64 decoding.
                    return;
                }

                // A string that is neither an absolute URI nor valid Base64 makes FromBase64String
                // throw a FormatException, which reaches the caller.
                var bytes = Convert.FromBase64String(scheduleString);
                var path = await _pdfStorage.Save(activePolicy.PolicyNumber, bytes);

                _pdfDisplayHelper.Display(path);
            });
        }
    }
}
