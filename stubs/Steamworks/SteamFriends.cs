// Stand-in for Steamworks.NET's SteamUser and SteamFriends: one local user (named after the OS account; its account STEAM_ACCOUNT_ID, else 1); other users are known only by the names the local Workshop recorded; the user's rich presence is kept in the program and written to the log.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUser
    {
        /// <summary>The local user's id: an individual account in the public universe, the first unless
        /// STEAM_ACCOUNT_ID names another (a second user sharing the Workshop folder).</summary>
        public static CSteamID GetSteamID()
        {
            return new CSteamID(76561197960265728ul + (uint.TryParse(Environment.GetEnvironmentVariable("STEAM_ACCOUNT_ID"), out uint account) && account > 0 ? account : 1u));
        }

        public static bool BLoggedOn() { return SteamAPI.IsSteamRunning(); }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { return Environment.UserName; }

        /// <summary>The user's name if known, else "[unknown]" as Steam answers before the user's information arrives.</summary>
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            if (steamIDFriend == SteamUser.GetSteamID()) return GetPersonaName();
            return SteamUGC.KnownOwnerName(steamIDFriend.m_SteamID) ?? "[unknown]";
        }

        /// <summary>False when the user's name is already known; true when it was requested, and a
        /// PersonaStateChange_t follows on the next RunCallbacks (no other names exist locally).</summary>
        public static bool RequestUserInformation(CSteamID steamIDUser, bool bRequireNameOnly)
        {
            if (steamIDUser == SteamUser.GetSteamID() || SteamUGC.KnownOwnerName(steamIDUser.m_SteamID) != null) return false;
            SteamAPI.PostCallback(new PersonaStateChange_t { m_ulSteamID = steamIDUser.m_SteamID, m_nChangeFlags = EPersonaChange.k_EPersonaChangeName });
            return true;
        }

        /// <summary>The local user's rich presence as friends see it: Join Game launches a friend's game with its "connect" value.</summary>
        internal static readonly Dictionary<string, string> richPresence = new Dictionary<string, string>();

        /// <summary>Sets a key (an empty value removes it); false past Steam's limits of 20 keys and 256 characters.</summary>
        public static bool SetRichPresence(string pchKey, string pchValue)
        {
            if (string.IsNullOrEmpty(pchValue))
            {
                richPresence.Remove(pchKey);
                return true;
            }
            if (pchKey.Length > 64 || pchValue.Length > 256 || (richPresence.Count >= 20 && !richPresence.ContainsKey(pchKey))) return false;
            richPresence[pchKey] = pchValue;
            Debug.Log("Steam rich presence: " + pchKey + " = " + pchValue);
            return true;
        }

        public static void ClearRichPresence()
        {
            richPresence.Clear();
        }

        /// <summary>Headless, there is no overlay to show the page in: the page is written to the log.</summary>
        public static void ActivateGameOverlayToWebPage(string pchURL, EActivateGameOverlayToWebPageMode eMode = EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default)
        {
            Debug.Log("Steam overlay: " + pchURL);
        }
    }
}
