/*
 * Holds the base URLs of the login, game and FPS servers and an app name as public static strings,
 * with a getter for each URL. NetManager and ServerAccountApiUtil build their account and data
 * URLs from these once, at type initialization.
 */
using UnityEngine;

public class ServerConstants
{
        public static string LoginServerBaseUrl = "https://192.168.1.114:8080/LoginServer/rest/100/";
        public static string GameServerBaseUrl = "https://192.168.1.114:8080/FPSGameServer/rest/100/";
        public static string FPSServerBaseUrl = "https://www.game-host.example:8080/FPSServer/rest/100/";
        public static string appname = "FPS05";

        public static string GetLoginServerBaseUrl ()
        {
		return LoginServerBaseUrl;
        }

        public static string GetGameServerBaseUrl ()
        {
		return GameServerBaseUrl;
	}
        
        public static string GetFPSServerBaseUrl ()
        {
            return FPSServerBaseUrl;
        }

        public static void resetUrl ()
        {
        }

}
