/// <summary>
/// Keeps how far one chapter is unlocked. The constructor loads the value from xDataPrefs under
/// "ChapterUnlockIndex:" plus the chapter, with 0 when nothing is stored. The setter only ever
/// raises the index and saves each raise. It also sets GameManager.InfinityModeUnlocked once
/// chapter value 1 reaches index 6.
/// </summary>
public class ChapterUnlockIndexModel
{
    private string chapter;
    private int currentUnlockIndex;

    public ChapterUnlockIndexModel(string chapter)
    {
        this.chapter = chapter;
        this.currentUnlockIndex = xDataPrefs.Get<int>("UserDocument",
            "ChapterUnlockIndex:" + this.chapter, 0);
    }

    /// <summary>
    /// Changing Chapter after construction sends later saves to the new key, but the index stays
    /// the one loaded for the old chapter.
    /// </summary>
    public string Chapter
    {
        get { return chapter; }
        set { chapter = value; }
    }

    public int CurrentUnlockIndex
    {
        get
        {
            return currentUnlockIndex;
        }
        set
        {
            // A lower or equal value is ignored with no write: with 4 stored, setting 3 keeps 4.
            if(value > currentUnlockIndex)
            {
                currentUnlockIndex = value;
                xDataPrefs.Set("UserDocument", "ChapterUnlockIndex:" + this.Chapter, this.currentUnlockIndex);
            }

            // This runs on every set, even one that did not raise the index, so setting any value
            // on chapter 1 at index 6 or more unlocks infinity mode.
            if (this.currentUnlockIndex >= 6 && this.chapter.ToChapterValue() == 1)
            {
                GameManager.InfinityModeUnlocked = true;
            }
            
        }
    }
}
