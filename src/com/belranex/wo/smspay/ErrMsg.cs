namespace com.belranex.wo.smspay
{
    /// <summary>
    /// The text of an SMS payment error code.
    /// </summary>
    public static class ErrMsg
    {
        public static string Get(int errorCode)
        {
            return Localization.Get("msg-smspay-error-" + errorCode);
        }
    }
}
