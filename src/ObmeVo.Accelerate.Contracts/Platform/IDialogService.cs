/*
 * Declares an async dialog contract that is generic over the view it is shown on, together with
 * result and mode enums. Both enums carry many aliases over a few base values.
 */
using System;
using System.Threading.Tasks;

namespace ObmeVo.Accelerate.Contracts.Platform
{
    /// <summary>
    /// TContext is contravariant (in), so an implementation for a broader view type can be used
    /// where a narrower one is expected.
    /// </summary>
    public interface IDialogService<in TContext>
    {
        Task<DialogResult> ShowDeclaration(TContext view, int titleResId, int messageResId);

        Task ShowMessageBox(TContext view, string title, string message);

        Task<DialogResult> ShowDeclaration(TContext view, string title, string message);

        Task<DialogResult> ShowModalMessage(TContext view, int title, int message,
            int buttonConfirmText, Func<bool> confirmCallBack);
    }

    /// <summary>
    /// Aliases share numeric values: Cancelled, CANCEL and NO all equal Cancel (1), and Ok, SUCCESS
    /// and Retry all equal OK (2). A switch cannot list two aliases of the same value as separate
    /// cases.
    /// </summary>
    public enum DialogResult
    {
        Unknown = 0,
        Cancel,
        OK,
        Cancelled = Cancel,
        CANCEL = Cancel,
        NO = Cancel,
        Ok = OK,
        SUCCESS = OK,
        Retry = OK
    }

    /// <summary>
    /// Every alias folds into one of five base values, 0 to 4. For example None equals
    /// InProgress_Dismiss (4), not 0, and Toast equals Message (0).
    /// </summary>
    public enum DialogMode
    {
        Message = 0,
        ModalMessage,
        Declaration,
        InProgress_Start,
        InProgress_Dismiss,
        OK = Message,
        Ok = Message,
        Info = Message,
        Normal = Message,
        SNACKBAR = Message,
        Toast = Message,
        Information = ModalMessage,
        Alert = ModalMessage,
        OkCancelWithQuestion = Declaration,
        OkCancel = Declaration,
        Decision = Declaration,
        Progress = InProgress_Start,
        OkWithProgress = InProgress_Start,
        PROGRESS = InProgress_Start,
        Indeterminate = InProgress_Start,
        ProgressImage = InProgress_Start,
        None = InProgress_Dismiss,
        DisposeProgress = InProgress_Dismiss,
        HideInfo = InProgress_Dismiss,
        HIDE_PROGRESS = InProgress_Dismiss,
        Close = InProgress_Dismiss,
        ProgressClose = InProgress_Dismiss
    }

    /// <summary>
    /// Declares no members, so any type can implement it without adding code.
    /// </summary>
    public interface ILogger
    {
    }
}
