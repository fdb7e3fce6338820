/*
 * Delays an object's animation by a random number of frames each time it is enabled, then keeps
 * its Animator switched off whenever the game is paused.
 */
using System;
using UnityEngine;

using AssemblyCSharp;

public class LoopedAnimation : MonoBehaviour
{
    private Animator animator;
    private int animCounter;
    // Use this for initialization
	void Start ()
	{
	    
	}

    // Update is called once per frame
	void Update ()
	{
	    Animator a = getAnimator();
	    animCounter--;
	    if (animCounter <= 0 && !a.enabled) {
	        a.enabled = true;
	    }

	    if (Pauser.getInstance().isPaused()) {
	        //stopped
            a.enabled = false;
	    } else if (!a.enabled && animCounter <= 0) {
	        a.enabled = true;
	    }
	}


    void initAnim() {
        Animator a = getAnimator();
        a.enabled = false;
        // This gives a delay of 10 to 39 frames: the integer Range(1, 4) returns 1 to 3, which is
        // multiplied by 10, and Range(0, 10) then adds 0 to 9.
        animCounter = UnityEngine.Random.Range(1, 4);
        animCounter *= 10;
        animCounter += UnityEngine.Random.Range(0, 10);
    }


    Animator getAnimator() {
        if (!animator) {
            animator = (Animator)GetComponent("Animator");
        }
        return animator;
    }

    void OnEnable() {
        initAnim();
    }

    void OnDisable() {
    }
}
