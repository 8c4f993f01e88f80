// Stand-in for PlayerPrefsX (Unify wiki): colours stored through PlayerPrefs as "r;g;b;a" under the given key.
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX {
    public static void SetColor(string key, Color c) {
        PlayerPrefs.SetString(key, string.Join(";", new[] { c.r, c.g, c.b, c.a }.Select(f => f.ToString("R", CultureInfo.InvariantCulture))));
    }

    public static Color GetColor(string key) {
        var p = PlayerPrefs.GetString(key, "").Split(';');
        if (p.Length != 4) return new Color(0f, 0f, 0f, 0f);
        float F(int i) => float.Parse(p[i], CultureInfo.InvariantCulture);
        return new Color(F(0), F(1), F(2), F(3));
    }
}
