/// <summary>
/// Named wrap style; WrapText writes wrapped text to an out parameter and returns a bool, with
/// optional ellipsis.
/// </summary>
public interface ITextWrapStyle
{
    string name { get; }

    bool WrapText(string text, out string finalText, int maxLineCount, bool keepCharCount, bool wrapLineColors, bool useEllipsis = false);
}
