/*
 * Animates the extra-word button: each frame it sets isFull once the profile's extra_sessionCount
 * reaches 10, and DoJump moves the shared bottle particle system onto the button before playing it
 * and the jump trigger.
 */
using UnityEngine;
using UnityEngine.UI;


public class ExtraWordButtonScript : MonoBehaviour
{
	private Animator ani;
	void Start() {
		ani = GetComponent<Animator> ();
	}
		

	void Update()
	{
        if (OverallScript.self.profile != null) {
            if (OverallScript.self.profile.extra_sessionCount >= 10) {
                ani.SetBool("isFull", true);
            } else {
                ani.SetBool("isFull", false);
            }
        }
	}

    public void DoJump()
    {
        OverallScript.self.ps_bottle.transform.position = transform.position;
        OverallScript.self.ps_bottle.Play();
        ani.SetTrigger("jump");
    }
}
