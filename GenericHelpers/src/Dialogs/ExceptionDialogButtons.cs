using System;

namespace GenericHelpers.Dialogs
{
    [Flags]
    public enum ExceptionDialogButtons
    {
        ButtonOk = 1,
        ButtonIgnore = 2,
        ButtonAbort = 4,
        ButtonIgnoreNext = 8,
        Ok = ButtonOk
    }
}
