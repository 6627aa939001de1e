/*
 * Keeps each saved field under its own PlayerPrefs key. Ints and bools are stored as ints, while
 * strings, dates and lists are stored as strings. Each LoadValue takes its field by ref and
 * overwrites it only when the key exists, so a caller can set defaults first and then load over
 * them. The date-list overloads go through the string-list ones, so both use the same separator
 * and the same empty-string rule.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// One PlayerPrefs key per value. Lists are joined with '|'; dates are written round-trip
/// ("o"). LoadValue leaves the field as it is when the key is missing.
/// </summary>
public class GameSave
{
    const char SEP = '|';

    protected void SaveValue(int value, string key) { PlayerPrefs.SetInt(key, value); }
    /// <summary>
    /// A bool is stored as 1 or 0, and loading treats any nonzero int as true.
    /// </summary>
    protected void SaveValue(bool value, string key) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
    protected void SaveValue(string value, string key) { PlayerPrefs.SetString(key, value); }
    protected void SaveValue(DateTime value, string key) { PlayerPrefs.SetString(key, value.ToString("o", CultureInfo.InvariantCulture)); }
    protected void SaveValue(List<string> value, string key) { PlayerPrefs.SetString(key, string.Join(SEP.ToString(), value)); }
    protected void SaveValue(List<DateTime> value, string key) { SaveValue(value.Select(d => d.ToString("o", CultureInfo.InvariantCulture)).ToList(), key); }

    protected void LoadValue(ref int field, string key)
    {
        if (PlayerPrefs.HasKey(key)) field = PlayerPrefs.GetInt(key);
    }
    protected void LoadValue(ref bool field, string key)
    {
        if (PlayerPrefs.HasKey(key)) field = PlayerPrefs.GetInt(key) != 0;
    }
    protected void LoadValue(ref string field, string key)
    {
        if (PlayerPrefs.HasKey(key)) field = PlayerPrefs.GetString(key);
    }
    protected void LoadValue(ref DateTime field, string key)
    {
        DateTime d;
        // A stored string that does not parse leaves the field unchanged, as a missing key does,
        // and RoundtripKind keeps the Kind that "o" wrote.
        if (PlayerPrefs.HasKey(key) && DateTime.TryParse(PlayerPrefs.GetString(key), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out d)) field = d;
    }
    protected void LoadValue(ref List<string> field, string key)
    {
        if (!PlayerPrefs.HasKey(key)) return;
        var s = PlayerPrefs.GetString(key);
        // Splitting an empty string would give one empty item, so that case is caught first and
        // gives an empty list.
        field = s == string.Empty ? new List<string>() : s.Split(SEP).ToList();
    }
    protected void LoadValue(ref List<DateTime> field, string key)
    {
        if (!PlayerPrefs.HasKey(key)) return;
        var words = new List<string>();
        LoadValue(ref words, key);
        var days = new List<DateTime>();
        foreach (var w in words)
        {
            DateTime d;
            // An item that does not parse is dropped instead of failing the whole load, so the
            // list can come back shorter than it was saved.
            if (DateTime.TryParse(w, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out d)) days.Add(d);
        }
        field = days;
    }
}
