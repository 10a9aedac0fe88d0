/*
 * Runs the title screen: the overlay fades in on start, and a Z press fades it back to opaque and
 * loads scene 1. Each fade coroutine clears the done flag at its start and sets it at its end,
 * which is how BeginGame knows a fade has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    bool done = true;
    float incr = 0.01f;

    public Image screenFade;
    
    public void Start(){
        StartCoroutine(fadeIn());
    }

    public void Update(){
        if(Input.GetButtonDown("Z")){
            StartCoroutine(BeginGame());
        }
    }

    private IEnumerator BeginGame()
    {
        // A fade-in still running would cancel the fade-out step for step; it finishes first.
        while(done == false){
            yield return new WaitForSeconds(0.001f);
        }
        // StartCoroutine runs fadeOut up to its first yield at once, which clears done before the
        // loop below checks it.
        StartCoroutine(fadeOut());
        while(done == false){
            yield return new WaitForSeconds(0.001f);
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        yield return null;
    }

    private IEnumerator fadeOut()
    {
        done = false;
        // At 0.01 per step, a full fade from clear takes 100 steps of at least one frame each.
        while(screenFade.color.a < 1.0f)
		{
			Color c = screenFade.color;
			c.a += incr;
			screenFade.color =c;
			yield return new WaitForSeconds(0.005f);
		}
        done = true;
        yield return null;
    }

    public IEnumerator fadeIn()
    {
        done = false;
        while(screenFade.color.a > 0)
		{
			Color c = screenFade.color;
			c.a -= incr;
			screenFade.color = c;
			yield return new WaitForSeconds(0.005f);
		}
        done = true;
        yield return null;
    }
}
