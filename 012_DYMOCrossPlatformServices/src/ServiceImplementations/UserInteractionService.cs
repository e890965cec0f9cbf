/*
 * Forwards confirmation, prompt and success dialogs to a platform helper. The service locator
 * supplies that helper on first use, and the prompt answer is converted into a DYMOPromptResult.
 * The class is registered under IUserInteractionService through DYMOServiceExport.
 */
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
    /// <summary>
    /// User Interaction Services
    /// </summary>
    [DYMOServiceExport(typeof(IUserInteractionService))]
    public class UserInteractionService:IUserInteractionService
    {
        private IUserInteractionHelper _helper;

        /// <summary>
        /// The helper is created on first access and reused afterwards. No helper is requested
        /// until a dialog is first shown.
        /// </summary>
        protected IUserInteractionHelper Helper
        {
            get
            {
                if (_helper == null)
                {
                    _helper = ServiceLocator.Instance.CreateTypeFromInterface<IUserInteractionHelper>();
                }
                return _helper;
            }
        }

        /// <summary>
        /// Shows a confirmation dialog
        /// </summary>
        public async Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText)
        {
            // The helper's answer is passed through unchanged.
            return await Helper.ConfirmAsync(message, title, okText, cancelText);
        }

        /// <summary>
        /// Shows a Prompt Screen
        /// </summary>
        public async Task<DYMOPromptResult> PromptAsync(string message, string title, string okText, string cancelText, string placeholder)
        {
            var result = await Helper.PromptAsync(message, title, okText, cancelText, placeholder);
            // The helper's Ok and Text are copied into a DYMOPromptResult, so callers never see
            // the helper's own result type.
            DYMOPromptResult dymoResult = new DYMOPromptResult(result.Ok, result.Text);
            return dymoResult;
        }

        /// <summary>
        /// Shows a success screen
        /// </summary>
        public async Task ShowSuccess(string message, string title, string okText)
        {
            // Completes when the helper's task completes, with no value.
            await Helper.ShowSuccess(message, title, okText);
        }
    }
}
