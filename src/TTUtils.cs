/*
 * Works out the SIM card's mobile operator by asking Android, through Unity's Java bridge, for the
 * telephony service's subscriber ID and matching its prefix.
 */
using UnityEngine;

public static class TTUtils
{
    /// <summary>
    /// The operator of the SIM card, from the first five digits (country and network) of its IMSI.
    /// </summary>
    public static Operator IMSI
    {
        get
        {
            var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            // A null activity or service carries null on, so the property ends in NONE rather than
            // calling on null.
            var telephony = activity == null ? null : activity.Call<AndroidJavaObject>("getSystemService", "phone");
            string imsi = telephony == null ? null : telephony.Call<string>("getSubscriberId");
            if (string.IsNullOrEmpty(imsi) || imsi.Length < 5) return Operator.NONE;
            // For example, an ID beginning 46001 has the prefix 46001 and falls in the ChinaUnicom
            // group.
            switch (imsi.Substring(0, 5))
            {
                case "46000":
                case "46002":
                case "46004":
                case "46007":
                case "46008":
                    return Operator.ChinaMobile;
                case "46001":
                case "46006":
                case "46009":
                    return Operator.ChinaUnicom;
                case "46003":
                case "46005":
                case "46011":
                    return Operator.ChinaTelecom;
                // Any unlisted prefix gives NONE.
                default:
                    return Operator.NONE;
            }
        }
    }
}
