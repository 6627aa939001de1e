/*
 * Plays a wipe: it activates itself, shrinks the mask from scale 5 to 0 over 0.5 s, runs action
 * once at the covered midpoint, regrows the mask over 0.3 s, then deactivates.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BlackCover : MonoBehaviour {

    public Image img_mask;

    public delegate void BlackCoverAction();
    public BlackCoverAction action;

    public void Show()
    {
        gameObject.SetActive(true);
        StartCoroutine(Proc_Show());
    }

    IEnumerator Proc_Show()
    {
        img_mask.transform.DOScale(5, 0);
        img_mask.transform.DOScale(0, 0.5f).SetEase(Ease.OutSine);
        yield return new WaitForSeconds(0.5f);

        // A null action is allowed and just skips the midpoint step.
        if (action != null)
            action();

        img_mask.transform.DOScale(5, 0.3f).SetEase(Ease.OutSine);
        yield return new WaitForSeconds(0.3f);

        gameObject.SetActive(false);
    }
}
