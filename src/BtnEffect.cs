/*
 * Gives a UI element press feedback. Pointer down and up events toggle a pressed flag, and each
 * frame a blend value between 0 and 1 rises while pressed and falls while released. That value
 * scales the object from base_scale toward targetScale and tints child images (and texts when
 * makeTextDark is set) from white toward gray. The child Image and Text arrays are collected once
 * in Start, so children added later are not tinted.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BtnEffect : MonoBehaviour {
    public BtnEffectType effectType;
	private EventTrigger trigger;
	private float targetScale;
	private float lerpValue;
	public bool makeTextDark = true;
	public float base_scale = 1;
    private Color targetColor = Color.gray;
	private bool pressed = false;

	Image[] imgs;
	Text[] texts;

	// Use this for initialization
	void Start () {
		trigger = gameObject.AddComponent<EventTrigger>();
		EventTrigger.Entry entry_mouseDown = new EventTrigger.Entry();
		entry_mouseDown.eventID = EventTriggerType.PointerDown;
		entry_mouseDown.callback.AddListener(OnMouseDown);
		trigger.triggers.Add(entry_mouseDown);

		EventTrigger.Entry entry_mouseUp = new EventTrigger.Entry();
		entry_mouseUp.eventID = EventTriggerType.PointerUp;
		entry_mouseUp.callback.AddListener(OnMouseUp);
		trigger.triggers.Add(entry_mouseUp);

		// With base_scale 1, SCALE_DOWN gives 0.9 and any other effect type gives 1.1.
		targetScale = effectType == BtnEffectType.SCALE_DOWN ? 0.9f * base_scale : 1.1f * base_scale;

		imgs = GetComponentsInChildren<Image>();
		texts = GetComponentsInChildren<Text>();
	}

	// Update is called once per frame
	void Update () {
        

		if(pressed) {
			// The rise speeds up as the value grows: from 0 it goes to 0.02, then 0.02 + 0.02 +
			// 0.0036 = 0.0436, and so on. Release drains it linearly by 0.05, so about 20 frames
			// from full. Both rates are per frame, not per second.
			lerpValue += 0.02f + lerpValue * 0.18f;
		} else {
			lerpValue -= 0.05f;
		}
		lerpValue = Mathf.Clamp01(lerpValue);


		float scaleValue = Mathf.Lerp(base_scale, targetScale, lerpValue);
		transform.localScale = new Vector2(scaleValue, scaleValue);

		// Every child Image color is overwritten each frame, even at rest (pure white), so colors
		// set elsewhere on these images do not last.
		Color targetValue = Color.Lerp(Color.white, targetColor, lerpValue);
		foreach(Image img in imgs) {
			img.color = targetValue;
		}

		if(makeTextDark) {
			foreach(Text text in texts) {
				text.color = targetValue;
			}
		}
	}
	
	void OnMouseDown(BaseEventData e) {
		pressed = true;
	}

	void OnMouseUp(BaseEventData e) {
		pressed = false;
	}
}
