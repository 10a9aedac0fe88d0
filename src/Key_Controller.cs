/*
 * A key that spins each physics step. When used, it sets got_key in the retained state and shows a
 * closing message. Once the player dismisses that text, it stops the music and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Key_Controller : MonoBehaviour
{
    float rot_speed = 2f;
    private RetainedInformation ri;

    private void Start()
    {
        ri = GameObject.FindGameObjectWithTag("RetainedObject").GetComponent<RetainedInformation>();
    }

    void FixedUpdate()
    {
        gameObject.transform.Rotate(new Vector3(0, rot_speed, 0));
    }

    public void Interact(){
        ri.got_key = true;
        string[] lines = {"Strange...", "There's no one here.", "In any case, you got the key, and repaired the machines.", "Perhaps it's time to go."};
        Player_Control p = GameObject.FindGameObjectWithTag("Player").GetComponent<Player_Control>();
        StartCoroutine(p.StartTextInteraction(lines));
        // StartTextInteraction sets done_with_text to false before its first yield, so DestroyMe
        // cannot see a true left over from an earlier dialogue.
        StartCoroutine(DestroyMe(p));
    }

    private IEnumerator DestroyMe(Player_Control p)
    {
        while(!p.done_with_text){
            yield return new WaitForSeconds(0.01f);
        }
        ri.music.Stop();
        yield return new WaitForSeconds(0.25f);
        Destroy(gameObject);
        yield return null;
    }
}
