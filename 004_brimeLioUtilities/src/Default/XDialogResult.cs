/*
 * Dialog outcomes stored as short values, from None (0) to No (7).
 */
namespace brimeLio.Utilities.Default
{
    public enum XDialogResult : short
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7
    }
}
