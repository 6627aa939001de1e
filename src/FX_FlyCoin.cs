/*
 * Plays a coin flying to the target transform tf. The label shows "x" and the count only when
 * count is positive. The object pops in over 0.1 s and moves to tf over 0.8 s, then a coin sound
 * plays. Finally it destroys itself, refreshes the coin display and plays a particle system at
 * tf's position.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FX_FlyCoin : MonoBehaviour {
    public Transform tf;
    public Text txt;

    public void Fly(int count) {
        StartCoroutine(DoFly(count));

    }
	
	IEnumerator DoFly(int count) {

        if(count>0) {
            txt.gameObject.SetActive(true);
            txt.text = "x" + count;
        } else {
            txt.gameObject.SetActive(false);
        }



        transform.DOScale(0f, 0);
        transform.DOScale(1, 0.1f);
        yield return new WaitForSeconds(0.1f);
        transform.DOMove(tf.position, 0.8f).SetEase(Ease.InCirc);
        yield return new WaitForSeconds(0.8f);
        

        Singleton<SFXManager>.self.PlaySFX(SFXManager.SID15_coin);


        yield return new WaitForSeconds(0.1f);
        // Destroy is deferred until later in the frame, so the lines below still run within this
        // coroutine step.
        Destroy(gameObject);

        OverallScript.self.uis.UpdateCoins();

        OverallScript.self.ps_answer.transform.position = tf.position;
        OverallScript.self.ps_answer.Play();
	}
}
