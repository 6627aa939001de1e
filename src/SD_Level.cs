/*
 * Static data for one main level, filled by StaticData.ParseLevelJson, with an editor-only check
 * that logs warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SD_Level
{
    public string all_letters;
    public List<string> answers;
    public int globalInd;
    public string common_letter;


    /// <summary>
    /// Checks that each answer can be spelled from all_letters, using each letter no more often
    /// than it appears, by removing each matched letter from a working copy. Example: letters ABT
    /// spell TAB but fail TAT on the second T. The first impossible answer logs and returns, which
    /// skips all later checks.
    /// </summary>
    public void TestLevel(string pickername, string packname, int ind)
    {
        foreach (var a in answers)
        {
            string all = all_letters;
            for(int i = 0; i < a.Length; i++)
            {
                int letterInd = all.IndexOf(a[i]);
                if(letterInd==-1)
                {
                    Debug.LogWarning("WARNING: impossible answer (" + a + ") in level: " + pickername + " = " + packname + " = " + ind);
                    return;
                }
                else
                {
                    all = all.Remove(letterInd, 1);
                }
            }
        }

        // Each repeated answer is logged once per extra occurrence, and the scan carries on.
        Dictionary<string , int> testDict = new Dictionary<string,int>();
        foreach (var a in answers)
        {
            if(testDict.ContainsKey(a))
            {
                Debug.LogWarning("WARNING: same answer (" + a + ") in level: " + pickername + " = " + packname + " = " + ind);
                continue;
            }
            else
            {
                testDict.Add(a, 1);
            }
        }

        //同时包含了一个字母容错机制，在common letter在所有答案中必须出现的情况下，它则无秘出现在allletter里
        if (common_letter != string.Empty)
        {
            foreach (var a in answers)
            {
                if (!a.Contains(common_letter))
                {
                    var msg = "WARNING:  Common Letter{0} is not in answer {1} in level: " + pickername + " = " + packname + " = " + ind;
                    Debug.LogWarning(string.Format(msg, common_letter, a));
                }
            }

            // The first and last positions differ only when the common letter occurs more than
            // once in all_letters.
            if (all_letters.IndexOf(common_letter) != all_letters.LastIndexOf(common_letter))
            {
                var msg = "WARNING:  Multiple CommonLetter({0}) Detected in Level:" + pickername + " = " + packname + " = " + ind;
                Debug.LogWarning(string.Format(msg, common_letter));
            }
        }
    }

}
