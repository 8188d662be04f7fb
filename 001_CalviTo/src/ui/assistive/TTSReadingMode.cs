namespace CalviTo.ui.assistive
{
    /// <summary>
    /// What TTSTextBox reads aloud as the text changes.
    /// </summary>
    public enum TTSReadingMode
    {
        LastChar,
        LastWord,
        Everything
    }
}
