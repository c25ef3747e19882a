namespace Assets._Assets_.Scripts.Server
{
    /// <summary>
    /// Holds the signed-in account. It sits on Account's base class because LitJson writes and reads
    /// every public static member a type itself declares, and the account's JSON must not hold it.
    /// </summary>
    public class AccountSession
    {
        public static Account Instance { get; set; }
    }
}
