/*
 * Ends a run by removing the persistent RetainedObject and fading the overlay from opaque to
 * clear. It then holds for three seconds, fades back to opaque and loads scene 0. EndGame waits on
 * the shared done flag, which each fade coroutine clears at its start and sets when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndScreenController : MonoBehaviour
{
    bool done = true;
    float incr = 0.01f;

    public Image screenFade;

    public void Start()
    {
        StartCoroutine(EndGame());
    }

    private IEnumerator EndGame()
    {
        GameObject ri = GameObject.FindGameObjectWithTag("RetainedObject");
        if(ri != null){
            Destroy(ri);
        }
        // StartCoroutine runs fadeIn up to its first yield at once, so done is already false when
        // the loop below checks it.
        StartCoroutine(fadeIn());
        while(done == false){
            yield return new WaitForSeconds(0.001f);
        }
        yield return new WaitForSeconds(3);
        StartCoroutine(fadeOut());
        while(done == false){
            yield return new WaitForSeconds(0.001f);
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);//main menu
        yield return null;
    }

    private IEnumerator fadeOut()
    {
        done = false;
        // Each step moves alpha by incr, so a full fade takes 100 steps, and each step lasts at
        // least one frame.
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
