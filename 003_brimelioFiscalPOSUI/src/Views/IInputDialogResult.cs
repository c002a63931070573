/*
 * Contract for a dialog returning a typed value, with callbacks asking its parent to accept or
 * cancel.
 */
using System;

namespace brimelio.FiscalPOS.UI.Views
{
    public interface IInputDialogResult<T>
    {
        void OnShown();
        T Result();
        void OnResultValidationFailed(T result);
        Action OnParentHaveToAccept { get; set; }
        Action OnParentHaveToCancel { get; set; }
    }
}
