using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one sprite of its list on the Image beside it.
/// </summary>
[RequireComponent(typeof(Image))]
public class MulSp : MonoBehaviour
{
    public List<Sprite> sprites;

    public void setSprite(int ind)
    {
        GetComponent<Image>().sprite = sprites[ind];
    }
}
