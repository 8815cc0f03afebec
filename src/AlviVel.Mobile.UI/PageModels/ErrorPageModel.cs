/*
 * Holds a bindable error message and modal flag for an error page. Each report sets the message
 * from a shared resource string, sometimes with an error code added, and records whether the error
 * is shown modally.
 */
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels
{
    public class ErrorPageModel : BasePageModel
    {
        public string ErrorMessage
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public bool ShowModal
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public void Report(string errorMessage, int code = -1, bool showModal = false)
        {
            var message = BaseMessage(errorMessage);

            // Only positive codes are added, so the default of -1 and zero leave no suffix, while
            // code 42 gives "... (E42)".
            if (code > 0)
            {
                message = $"{message} (E{code})";
            }

            ErrorMessage = message;
            ShowModal = showModal;
        }

        public void Report(AlviVelException exception, bool showModal = false)
        {
            var message = BaseMessage(exception.Message);

            // The exception's code is always added here, even when it is zero or negative.
            ErrorMessage = $"{message} (E{exception.Code})";
            ShowModal = showModal;
        }

        public void ReportGeneric()
        {
            ErrorMessage = CommonResources.ErrorPageMessage;
            // The generic report has no code and is always shown as modal.
            ShowModal = true;
        }

        private string BaseMessage(string errorMessage)
        {
            return CommonResources.ErrorPageMessage;
        }
    }
}
