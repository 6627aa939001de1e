/*
 * Builds a row of dot images and highlights one. SetUp hides the template dot and clones it total
 * times under this transform. SetInd needs SetUp first: it snaps every dot to the normal color and
 * fades the chosen one to the selected color over 0.4 seconds.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DotGroup : MonoBehaviour {
    public Image tp_dot;

    public Color color_normal;

    public Color color_selected;

    List<Image> imgs;

    int ind;
	
    

    public void SetUp(int total) {
        tp_dot.gameObject.SetActive(false);
        imgs = new List<Image>();

        for (int i = 0; i < total; i++) {
            GameObject go = GameObject.Instantiate(tp_dot.gameObject, transform);
            go.SetActive(true);
            imgs.Add(go.GetComponent<Image>());
        }



    }

    public void SetInd(int ind_) {
        ind = ind_;

        foreach (var img in imgs) {
            // Killing running tweens first keeps an earlier selection fade from finishing on a dot
            // that is no longer selected.
            img.DOKill(); 
            img.DOColor(color_normal, 0f);
        }

        // ind_ must be from 0 to total-1, or the list index throws.
        imgs[ind].DOColor(color_selected, 0.4f);

    }



}
