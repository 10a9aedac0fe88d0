/*
 * Each frame, nudges this object's local position toward the Player-tagged object. The player's
 * world x steers local x and its world z steers local y, each held near ±0.075. Until the player
 * is found by tag, the frame is spent on the lookup alone.
 */
using UnityEngine;

public class Eyes_Controller : MonoBehaviour
{
    float speed = 1.0f / 250.0f;
    GameObject target;
    void Update()
    {
        if(target == null){
            target = GameObject.FindGameObjectWithTag("Player");
            return;
        }

        // Steps are 0.004 per frame and the bound is checked before adding, so from 0 the limit is
        // passed after 19 frames, at about 0.076. The speed is tied to the frame rate.
        if(target.transform.position.x > gameObject.transform.position.x){
            if(gameObject.transform.localPosition.x < 0.075f){
                Vector3 loc = gameObject.transform.localPosition;
                loc.x += speed;
                gameObject.transform.localPosition = loc;
            }
        }
        if(target.transform.position.x < gameObject.transform.position.x){
            if(gameObject.transform.localPosition.x > -0.075){
                Vector3 loc = gameObject.transform.localPosition;
                loc.x -= speed;
                gameObject.transform.localPosition = loc;
            }
        }
        if(target.transform.position.z > gameObject.transform.position.z){
            if(gameObject.transform.localPosition.y < 0.075f){
                Vector3 loc = gameObject.transform.localPosition;
                loc.y += speed;
                gameObject.transform.localPosition = loc;
            }
        }
        if(target.transform.position.z < gameObject.transform.position.z){
            if(gameObject.transform.localPosition.y > -0.075){
                Vector3 loc = gameObject.transform.localPosition;
                loc.y -= speed;
                gameObject.transform.localPosition = loc;
            }
        }
    }
}
