/*
 * Base panel whose Show only activates its GameObject; subclasses may override Show.
 */
using UnityEngine;

public class PanelBase : MonoBehaviour {
	public virtual void Show() {
		gameObject.SetActive(true);
    }
}
