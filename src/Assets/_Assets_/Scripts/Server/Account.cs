namespace Assets._Assets_.Scripts.Server
{
    /// <summary>
    /// A player's account on the login server, as LitJson reads and writes it.
    /// </summary>
    public class Account : AccountSession
    {
        public uint id { get; set; }
        public string token { get; set; }
        public string userName { get; set; }
        public string password { get; set; }
        public string appName { get; set; }
        public uint groupId { get; set; }
    }
}
