/*
 * Base for popups: Show slides and fades the popup in and registers it in the shared list of
 * active popups, while Hide unregisters it at once and animates it out before deactivating it.
 * Both refresh the popup cover through UpdatePopupGroupCover.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;

public class PopupBase : MonoBehaviour {

    public CanvasGroup cg;

    public virtual void Init()
    {

    }

    public virtual void OnBackBtn()
    {
        Hide();
    }
    
    public virtual void Show(bool useAni = true)
    {
        // An already active popup is not shown or listed twice.
        if (OverallScript.self.uis.list_active_popup.Contains(this)) {
            return;
        }

        gameObject.SetActive(true);
        if (useAni) {
            transform.DOKill();
            Vector3 tempPos = transform.localPosition;
            tempPos.y = 1000;
            transform.localPosition = tempPos;
            transform.DOLocalMoveY(0, 0.6f).SetEase(Ease.OutBack);
            cg.DOKill();
            cg.DOFade(0, 0);
            cg.DOFade(1, 0.4f);
        }

        print("adding "+this);
        // Cancels a pending Proc_Hide so a popup reopened mid-hide is not deactivated 0.5 s later.
        StopAllCoroutines();
        OverallScript.self.uis.list_active_popup.Add(this);
        OverallScript.self.uis.UpdatePopupGroupCover();
    }

    public void Hide()
    {
        // Routes through the virtual overload so subclass overrides of Hide(float) also run.
        Hide(0f);
    }

    public virtual void Hide(float delay=0f) {

        print("remove " + this);
        OverallScript.self.uis.list_active_popup.Remove(this);
        OverallScript.self.uis.UpdatePopupGroupCover();

        StartCoroutine(Proc_Hide(delay));
    }

    IEnumerator Proc_Hide(float delay)
    {
        yield return new WaitForSeconds(delay);
        transform.DOKill();
        transform.DOLocalMoveY(-1000, 0.3f);
        cg.DOFade(0f, 0.3f);
        yield return new WaitForSeconds(0.5f);
        this.gameObject.SetActive(false);
    }
}
