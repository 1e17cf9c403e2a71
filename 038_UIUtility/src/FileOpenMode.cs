/*
 * FileOpenMode picks the dialog's buttons; FileOpenResult reports the choice and defaults to
 * Cancel.
 */
namespace UIUtility
{
    public enum FileOpenMode
    {
        Open,
        SaveAs,
        OpenAndSaveAs
    }

    public enum FileOpenResult
    {
        Cancel,
        Open,
        SaveAs
    }
    
}
