/*
 * Sets up each scene from the persistent RetainedInformation and runs the screen fades. When the
 * scene has no player, Start creates one from the prefab at the stored spawn point and restores
 * its compass. Start also shows a lever pulled earlier as pulled and swings the big doors open
 * once the machine runs. After the key is taken, it removes the key and the Eyes objects and shows
 * the exit's first child. Player_Control starts fadeOut and polls done before a door transition,
 * and fadeIn ends by letting the player walk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneControl : MonoBehaviour
{
    public float incr = 0.001f;

    public bool done = false;

    public Image screenFade;

    public GameObject player;

    public RetainedInformation rinfo;

    public void Start(){
        StartCoroutine(fadeIn());
        rinfo = GameObject.FindGameObjectWithTag("RetainedObject").GetComponent<RetainedInformation>();
        player = GameObject.FindGameObjectWithTag("Player");
        if(player == null)
        {
            player = Instantiate(rinfo.player, new Vector3(rinfo.spawnPlrX, rinfo.spawnPlrY, rinfo.spawnPlrZ), rinfo.player.transform.rotation);
            // Only a newly created player gets its compass restored; a player already in the scene
            // keeps its own value.
            player.GetComponent<Player_Control>().SetCompassRot(rinfo.compass_rot);
        }
        GameObject lever = GameObject.FindGameObjectWithTag("Lever");
        if(lever != null){
            LeverController l = lever.GetComponent<LeverController>();
            // whichSwitch follows the same 0 to 3 colour mapping as LeverController.Activate.
            switch(l.whichSwitch){
                case 0:
                    if(rinfo.active_blue_switch)
                        l.SilentFlip();
                    break;
                case 1:
                    if(rinfo.active_red_switch)
                        l.SilentFlip();
                    break;
                case 2:
                    if(rinfo.active_purple_switch)
                        l.SilentFlip();
                    break;
                case 3:
                    if(rinfo.active_green_switch)
                        l.SilentFlip();
                    break;
            }
        }

        if(rinfo.machine_active){
            // Scene objects are rebuilt on each load, so the doors are turned open again every
            // time.
            GameObject[] gos = GameObject.FindGameObjectsWithTag("BigDoor");
            if(gos.Length != 0){
                foreach(GameObject g in gos){
                    if(g.GetComponent<BigDoor_Controller>().RightDoor)
                        g.transform.Rotate(new Vector3(0, 75, 0));
                    else
                        g.transform.Rotate(new Vector3(0, -75, 0));
                }
            }
        }

        if(rinfo.got_key)
        {
            GameObject key = GameObject.FindGameObjectWithTag("Key");
            if(key != null){
                Destroy(key);
            }
            GameObject[] eyes = GameObject.FindGameObjectsWithTag("Eyes");
            foreach(GameObject g in eyes){
                g.SetActive(false);
            }
            GameObject exit = GameObject.FindGameObjectWithTag("Exit_s");
            if(exit != null)
                exit.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    public IEnumerator fadeOut()
    {
        done = false;
        // With the default incr of 0.001, a full fade takes 1000 steps of at least 0.025 s each,
        // so at least 25 seconds.
        while(screenFade.color.a < 1.0f)
		{
			Color c = screenFade.color;
			c.a += incr;
			screenFade.color =c;
			yield return new WaitForSeconds(0.025f);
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
			yield return new WaitForSeconds(0.025f);
		}
        done = true;
        // A new Player_Control starts with canWalk false, so walking begins when this fade ends.
        player.GetComponent<Player_Control>().enableWalk();
        yield return null;
    }
}
