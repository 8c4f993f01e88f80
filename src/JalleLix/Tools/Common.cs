using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace JalleLix.Tools
{
    public class Common
    {
        /// <summary>
        /// Address of the country look-up service (answers a two-letter country code); set by the
        /// app's configuration.
        /// </summary>
        public static string CountryLookupUrl = string.Empty;

        /// <summary>
        /// EU members, Iceland, Liechtenstein, Norway and the United Kingdom.
        /// </summary>
        static readonly string[] countriesEEA = {
            "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT",
            "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "IS", "LI", "NO", "GB"
        };

        /// <summary>
        /// Names of the files in a folder (meta files left out); empty when the folder is missing,
        /// as in a player build.
        /// </summary>
        public static List<string> GetFileNames(string path, bool withExtension)
        {
            List<string> names = new List<string>();
            if (!Directory.Exists(path)) return names;
            foreach (string file in Directory.GetFiles(path))
            {
                if (file.EndsWith(".meta")) continue;
                names.Add(withExtension ? Path.GetFileName(file) : Path.GetFileNameWithoutExtension(file));
            }
            names.Sort();
            return names;
        }

        /// <summary>
        /// Looks up the player's country by IP and answers on the main thread. A failed or unclear
        /// answer counts as EEA, so consent is asked rather than assumed.
        /// </summary>
        public static void IsCountryFromEEA(Action<bool> result)
        {
            UnityThread.Run(CountryNumerator(result));
        }

        static IEnumerator CountryNumerator(Action<bool> result)
        {
            using (UnityWebRequest www = UnityWebRequest.Get(CountryLookupUrl))
            {
                yield return www.Send();
                bool isEEA = true;
                if (string.IsNullOrEmpty(www.error))
                {
                    string code = www.downloadHandler.text.Trim().ToUpperInvariant();
                    isEEA = code.Length != 2 || Array.IndexOf(countriesEEA, code) >= 0;
                }
                else Debug.LogWarning(www.error);
                if (result != null) result(isEEA);
            }
        }
    }
}
