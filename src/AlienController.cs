/*
 * Loops an alien's animator through two animations: each changePosition seconds
 * recolocatedPositionAlien flips one animator bool, then re-arms itself through startTime. One
 * cycle is four ticks, which is eight seconds at the default of 2.
 */
using UnityEngine;

public class AlienController : MonoBehaviour {

	public Animator animatorAlien;
	public float changePosition = 2.0f;
	private int currentAnimation;
    private bool scared;
    private bool evilLaugh;

    void Start () {
        Debug.Log("Start alien");

        startTime();
	}

	void recolocatedPositionAlien()
	{
        // Case 0 drives scared and case 1 drives evilLaugh; each hands over to the other only on
        // the tick that turns its own bool back off.
        switch (currentAnimation)
        {
            case 0:
                if (!scared)
                {
                    animatorAlien.SetBool("scared", true);
                    scared = true;
                }
                else if (scared)
                {
                    animatorAlien.SetBool("scared", false);
                    scared = false;
                    currentAnimation = 1;
                }

                break;
            case 1:
                if (!evilLaugh)
                {
                    animatorAlien.SetBool("evilLaugh", true);
                    evilLaugh = true;
                }
                else if (evilLaugh)
                {
                    animatorAlien.SetBool("evilLaugh", false);
                    evilLaugh = false;
                    currentAnimation = 0;
                }
                break;
        }
		startTime ();
	}

	void startTime()
	{
		Invoke ("recolocatedPositionAlien", changePosition);
	}
	
}
