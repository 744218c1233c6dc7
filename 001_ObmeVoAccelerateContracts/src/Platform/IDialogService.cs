using System;
using System.Threading.Tasks;

namespace ObmeVo.Accelerate.Contracts.Platform
{
    /// <summary>
    /// TContext is contravariant, so a service for a base view type can serve derived views.
    /// </summary>
    public interface IDialogService<in TContext>
    {
        /// <summary>
        /// Title and message are resource ids; the string overload takes text already resolved.
        /// </summary>
        Task<DialogResult> ShowDeclaration(TContext view, int titleResId, int messageResId);

        Task ShowMessageBox(TContext view, string title, string message);

        Task<DialogResult> ShowDeclaration(TContext view, string title, string message);

        /// <summary>
        /// The callback returns bool, letting the caller report whether confirming succeeded.
        /// </summary>
        Task<DialogResult> ShowModalMessage(TContext view, int title, int message,
            int buttonConfirmText, Func<bool> confirmCallBack);
    }

    public enum DialogResult
    {
        /// <summary>
        /// Zero is the default, so an unset result reads as Unknown rather than Cancel.
        /// </summary>
        Unknown = 0,
        Cancel,
        OK
    }

    public enum DialogMode
    {
        Message = 0,
        ModalMessage,
        Declaration,
        InProgress_Start,
        InProgress_Dismiss
    }
}
