using System.Linq;

/// <summary>
/// A chapter's number and its key in the chapter tables ("Chapter1").
/// </summary>
public static class ChapterExtension
{
    public static string ToChapterString(this int chapter)
    {
        return "Chapter" + chapter;
    }

    public static int ToChapterValue(this string chapter)
    {
        return int.Parse(new string(chapter.Where(char.IsDigit).ToArray()));
    }
}
