/*
 * One of four levers, chosen by whichSwitch 0 to 3 for blue, red, purple and green, whose pulled
 * state lives in the persistent RetainedInformation. Activate counts a lever only on its first
 * pull across all scenes, reports the levers left through the player's dialogue and swaps the
 * sprite. SceneControl calls SilentFlip on load, so a lever pulled earlier looks pulled without
 * replaying the sound.
 */
using UnityEngine;

public class LeverController : MonoBehaviour
{
    private RetainedInformation rinfo;
    public int whichSwitch;
    public Sprite flippedSprite;
    public AudioSource sound;
    private bool flipped = false;
    private SpriteRenderer spr;

    void Start()
    {
        rinfo = GameObject.FindGameObjectWithTag("RetainedObject").GetComponent<RetainedInformation>();
        spr = gameObject.GetComponent<SpriteRenderer>();
    }

    public void Activate(){
        bool firstPull = false;
        // A whichSwitch outside 0 to 3 changes no flag and shows no message, but the lever still
        // flips.
        switch(whichSwitch){
            case 0:
                if(rinfo.active_blue_switch == false){
                    rinfo.num_switches_left--;
                    rinfo.active_blue_switch = true;
                    firstPull = true;
                }
                break;
            case 1:
                if(rinfo.active_red_switch == false){
                    rinfo.num_switches_left--;
                    rinfo.active_red_switch = true;
                    firstPull = true;
                }
                break;
            case 2:
                if(rinfo.active_purple_switch == false){
                    rinfo.num_switches_left--;
                    rinfo.active_purple_switch = true;
                    firstPull = true;
                }
                break;
            case 3:
                if(rinfo.active_green_switch == false){
                    rinfo.num_switches_left--;
                    rinfo.active_green_switch = true;
                    firstPull = true;
                }
            break;
        }
        if(firstPull == true){
            string[] lines;
            // Example: the third distinct lever leaves num_switches_left at 1 and gets the
            // singular text. The fourth reaches 0 and sends the player to the machine.
            if(rinfo.num_switches_left <= 0)
                lines = new string[]{"You hear Gears turning all around you.", "You've activated all the levers. Now, start the machine in the basement."};
            else if(rinfo.num_switches_left == 1)
                lines = new string[]{"You hear Gears turning all around you. " + rinfo.num_switches_left + " lever remaining."};
            else
                lines = new string[]{"You hear Gears turning all around you. " + rinfo.num_switches_left + " levers remaining."};
            
            StartCoroutine(GameObject.FindGameObjectWithTag("Player").GetComponent<Player_Control>().StartTextInteraction(lines));
        }

        // Repeat pulls still reach Flip, which does nothing once flipped is set, so the sound
        // plays at most once per instance.
        Flip();
    }

    public void Flip(){
        if(spr != null){
            if(flippedSprite != null){
                if(!flipped){
                    spr.sprite = flippedSprite;
                    // sound must be assigned whenever flippedSprite is.
                    sound.Play();
                    flipped = true;
                }
            }
        }
    }

    public void SilentFlip(){
        if(spr != null){
            if(flippedSprite != null){
                if(!flipped){
                    spr.sprite = flippedSprite;
                    flipped = true;
                }
            }
        }
    }
}
