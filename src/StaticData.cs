/*
 * Loads the game's read-only content from Resources text assets into memory and exposes it through
 * the static self field. Init must run first, because it sets self and creates the collections the
 * three parse methods fill. Main levels nest as picker, pack and level, and each level is also
 * appended to global_levels. Extra words go into a dictionary used as a set plus a first-letter
 * index, and daily levels form a flat list read in groups of three. The TryGet methods return null
 * for indices past the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SimpleJSON;



public class StaticData
{
    public static StaticData self;

    public List<SD_Picker> pickers;

    /// <summary>
    /// Every level in picker, then pack, then level order. Each level's globalInd is its position
    /// in this list.
    /// </summary>
    public List<SD_Level> global_levels;
    /// <summary>
    /// Used as a set of upper-case words; this class inserts each with the value false.
    /// </summary>
    public Dictionary<string, bool> extra_words;
    /// <summary>
    /// The upper-case extra words grouped by first character.
    /// </summary>
    public Dictionary<char, List<string>> extra_wordByIndex;
    public List<SD_DailyLevel> daily_levels;
    public void Init()
    {
        self = this;

        pickers = new List<SD_Picker>();

        global_levels = new List<SD_Level>();

        extra_words = new Dictionary<string, bool>();
        extra_wordByIndex = new Dictionary<char, List<string>>();

        daily_levels = new List<SD_DailyLevel>();



    }

    //JSON version
    public void ParseLevelJson()
    {

        // Choosing the test file depends on OverallScript.self and its debug component already
        // being set.
        var tmp_jsonName = "words_main";
        if (OverallScript.self.debug.useTestJson)
        {
            tmp_jsonName = "words_test";
        }

        var levelJson = Resources.Load(tmp_jsonName) as TextAsset;

        var jo = JSON.Parse(levelJson.text);
        if (jo == null)
        {
            Debug.LogError("JSON Parse failed!");
            return;
        }

        var topArr = jo.AsArray;
        if (topArr == null)
        {
            Debug.LogError("JSON top element is not array!");
            return;
        }

        for (int i = 0; i < topArr.Count; i++)
        {
            var o1 = topArr[i];
            var tmp_picker = new SD_Picker();
            tmp_picker.name = o1["picker_name"];
            tmp_picker.color = o1["picker_color"];
            pickers.Add(tmp_picker);


            //init packs list
            tmp_picker.packs = new List<SD_Pack>();
            for (int j = 0; j < o1["packs"].Count; j++)
            {
                var o2 = o1["packs"][j];
                var tmp_pack = new SD_Pack();
                tmp_pack.name = o2["pack_name"];
                tmp_pack.pack_suffix = o2["pack_suffix"];

                tmp_picker.packs.Add(tmp_pack);


                //init levels
                tmp_pack.levels = new List<SD_Level>();
                for (int k = 0; k < o2["levels"].Count; k++)
                {
                    var o3 = o2["levels"][k];

                    var tmp_level = new SD_Level();
                    tmp_level.all_letters = o3["letter"];
                    // Letters, the common letter and answers are all upper-cased, so later
                    // comparisons between them match regardless of the JSON's case.
                    tmp_level.all_letters = tmp_level.all_letters.ToUpper();
                    tmp_level.common_letter = o3["common_letter"];
                    // A null value becomes an empty string, so ToUpper below does not throw and
                    // TestLevel treats the letter as absent.
                    if (tmp_level.common_letter == null)
                    {
                        tmp_level.common_letter = string.Empty;
                    }
                    tmp_level.common_letter = tmp_level.common_letter.ToUpper();

                    tmp_level.answers = new List<string>();
                    tmp_pack.levels.Add(tmp_level);

                    for (int l = 0; l < o3["word"].Count; l++)
                    {
                        string tmp_str = o3["word"][l];
                        tmp_level.answers.Add(tmp_str.ToUpper());
                    }

                    // Read before the Add, so it equals the level's index in global_levels.
                    tmp_level.globalInd = global_levels.Count;
                    global_levels.Add(tmp_level);
                    // The consistency check runs only inside the Unity editor.
                    if (Application.isEditor)
                    {
                        tmp_level.TestLevel(tmp_picker.name, tmp_pack.name, k);
                    }


                }



            }
        }
    }

    /// <summary>
    /// Returns null only when the index is at or past the end.
    /// </summary>
    public SD_Picker TryGetPicker(int pickerInd)
    {
        if (pickers.Count <= pickerInd)
        {
            return null;
        }
        return pickers[pickerInd];
    }
    public SD_Pack TryGetPack(int pickerInd, int packInd)
    {
        var tmp_o = TryGetPicker(pickerInd);
        if (tmp_o == null)
        {
            return null;
        }
        if (tmp_o.packs.Count <= packInd)
        {
            return null;
        }
        return tmp_o.packs[packInd];
    }
    public SD_Level TryGetLevel(int pickerInd, int packInd, int levelInd)
    {
        // Negative level indices return null, which covers comp_level -1 in a new profile.
        if (levelInd < 0) { return null; }
        var tmp_o = TryGetPack(pickerInd, packInd);
        if (tmp_o == null)
        {
            return null;
        }
        if (tmp_o.levels.Count <= levelInd)
        {
            return null;
        }
        return tmp_o.levels[levelInd];
    }

    /// <summary>
    /// If the asset is missing, nothing is added and a count of 0 is logged.
    /// </summary>
    public void ParseExtraWord()
    {
        var tmp_wordCount = 0;
        var wordRes = Resources.Load<TextAsset>("extra_words");
        if (wordRes != null)
        {
            var t = wordRes.text;
            // A trailing '\r' from CRLF files is trimmed from each word.
            var arr = t.Split('\n');
            for (int i = 0; i < arr.Length; i++)
            {
                var tmp_str = arr[i].TrimEnd('\r');
                tmp_str = tmp_str.ToUpper();
                // The check runs after upper-casing, so words differing only in case are stored
                // once.
                if (extra_words.ContainsKey(tmp_str))
                {
                    continue;
                }
                // Empty lines and single-letter lines are skipped.
                if (tmp_str.Length > 1)
                {
                    extra_words.Add(tmp_str, false);
                    tmp_wordCount++;

                    var firstChar = tmp_str[0];
                    if (!extra_wordByIndex.ContainsKey(firstChar))
                    {
                        extra_wordByIndex.Add(firstChar, new List<string>());

                    }
                    extra_wordByIndex[firstChar].Add(tmp_str);

                }
            }
        }
        Debug.Log("Extraword Loaded: " + tmp_wordCount);
    }

    public void ParseDailyLevels()
    {

        var levelJson = Resources.Load("daily_challenge") as TextAsset;

        var jo = JSON.Parse(levelJson.text);
        if (jo == null)
        {
            Debug.LogError("Daily JSON Parse failed!");
            return;
        }

        JSONArray topArr = jo.AsArray;
        if (topArr == null)
        {
            Debug.LogError("Daily JSON top element is not array!");
            return;
        }

        for (int i = 0; i < topArr.Count; i++)
        {
            var o1 = topArr[i];
            SD_DailyLevel level = new SD_DailyLevel();
            // int.Parse throws if matrix is not a whole number.
            level.matrix = int.Parse(o1["matrix"]);

            level.letters = o1["letters"];
            level.letters = level.letters.ToUpper();
            // Unlike letters and answers, the hint keeps its original case.
            level.hint = o1["hint"];


            level.answers = new List<string>();

            for (int j = 0; j < o1["answers"].Count; j++)
            {
                string tmp_str = o1["answers"][j];
                level.answers.Add(tmp_str.ToUpper());
            }
            daily_levels.Add(level);

        }
    }

}
