/*
 * Static data for one picker: name, color string and ordered packs.
 */
using System.Collections.Generic;
using UnityEngine;

public class SD_Picker
{
    public string name;
    public string color;
    public List<SD_Pack> packs;
}
