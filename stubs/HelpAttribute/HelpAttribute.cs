// Stand-in for the Inspector's HelpAttribute: a PropertyAttribute that holds its text.
using UnityEngine;

public class HelpAttribute : PropertyAttribute
{
    public readonly string text;
    public HelpAttribute(string text) { this.text = text; }
}
