namespace Swiss
{
    /// <summary>
    /// Account key of the Microsoft Translator service, set by the calling program in
    /// MsTranslationDlg.AccountKey.
    /// </summary>
    public interface IAccountKey
    {
        string Key { get; }
    }
}
