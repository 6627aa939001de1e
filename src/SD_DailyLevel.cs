/*
 * Static data for one daily-challenge level, filled by StaticData.ParseDailyLevels.
 */
using System.Collections.Generic;
using UnityEngine;

public class SD_DailyLevel
{
    public string letters;
    public List<string> answers;

    public int matrix;

    public string hint;
}
