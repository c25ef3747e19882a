using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The server's clock: Run reads the date of the game server's HTTP reply; UtcNow then runs on from
/// it, and is null while the server has never been reached.
/// </summary>
public static class NetworkTime
{
    private static DateTime? serverTime;
    private static float receivedAt;

    public static DateTime? UtcNow
    {
        get
        {
            if (serverTime == null)
            {
                return null;
            }
            // ExtraDayCount is the debug offset of the main page's add-day button.
            return serverTime.Value.AddSeconds(Time.realtimeSinceStartup - receivedAt).AddDays(GameManager.ExtraDayCount);
        }
    }

    /// <summary>
    /// True when the server's date is after the date of time; false while the server time is unknown.
    /// </summary>
    public static bool IsNewDay(DateTime time)
    {
        var now = UtcNow;
        return now.HasValue && time.Date < now.Value.Date;
    }

    /// <summary>
    /// Asks the game server for the time, then calls back with UtcNow (null when it can't be reached).
    /// </summary>
    public static void Run(Action<DateTime?> callback)
    {
        NetManager.Instance.StartCoroutine(NetManager.Instance.restJson(ServerConstants.GetGameServerBaseUrl(), null, www =>
        {
            string date;
            DateTime time;
            if (www.responseHeaders != null && www.responseHeaders.TryGetValue("DATE", out date)
                && DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out time))
            {
                serverTime = time;
                receivedAt = Time.realtimeSinceStartup;
            }
            if (callback != null)
            {
                callback(UtcNow);
            }
        }));
    }
}
