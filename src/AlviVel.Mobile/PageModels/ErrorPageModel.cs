/*
 * Holds the error text and modal flag that an error page binds to, filling them through three
 * Report entry points. Each Report sets ErrorMessage first and ShowModal second, both stored
 * through the base class's GetField/SetField.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels
{
    public class ErrorPageModel : BasePageModel
    {
        #region Properties
        public string ErrorMessage
        {
            get { return GetField<string>(); }
            set { SetField<string>(value); }
        }
        public bool ShowModal
        {
            get { return GetField<bool>(); }
            set { SetField<bool>(value); }
        }
        #endregion

        public void Report(string errorMessage, int code = -1, bool showModal = false)
        {
            var message = BaseMessage(errorMessage);

            // Only positive codes get a suffix, so the default -1 and zero leave the message bare;
            // code 42 gives "... (E42)".
            if (code > 0)
            {
                message += $" (E{code})";
            }

            ErrorMessage = message;
            ShowModal = showModal;
        }

        public void Report(AlviVelException exception, bool showModal = false) 
        {
            var message    = BaseMessage(exception.Message);
            
            // Unlike the string overload, the exception's code is appended whatever its value,
            // even zero or negative.
            ErrorMessage = $"{message} (E{exception.Code})";
            ShowModal    = showModal;
        }

        public void ReportGeneric()
        {
            ErrorMessage = Resources.CommonResources.ErrorPageMessage;
            // The generic report always asks for a modal.
            ShowModal = true;
        }

        string BaseMessage(string errorMessage)
        {
            return Resources.CommonResources.ErrorPageMessage;
        }
    }
}
