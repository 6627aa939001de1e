/*
 * Static data for one pack: its names and its ordered levels.
 */
using System.Collections.Generic;
using UnityEngine;

public class SD_Pack
{
    public string name;
    public string pack_suffix;
    public List<SD_Level> levels;
}
