/*
 * Displays one letter; SetAsSpecial uses fonts[1] when true and fonts[0] otherwise, so fonts needs
 * two entries.
 */
using UnityEngine;
using UnityEngine.UI;


public class Letter : MonoBehaviour {

    [HideInInspector]
    public char letter;

    public Text text;

    // 0: Normal, 1: Special
    public Font[] fonts;

    public void SetAsSpecial(bool value)
    {
        GetComponent<Text>().font = fonts[value?1:0];
    }

    public void SetSize()
    {

    }
}
