/*
 * The basement machine starts only when all four lever flags are set. It then sets machine_active,
 * which SceneControl reads on later scene loads to swing the BigDoor objects open. Otherwise it
 * tells the player to pull the remaining levers.
 */
using UnityEngine;

public class MachineInteractable : MonoBehaviour
{
    private RetainedInformation ri;

    void Start()
    {
        ri = GameObject.FindGameObjectWithTag("RetainedObject").GetComponent<RetainedInformation>();
    }

    public void Interact(){
        if(ri.active_red_switch && ri.active_purple_switch && ri.active_green_switch && ri.active_blue_switch){
            ri.machine_active = true;
            string[] lines = {"The machine is working. The upstairs doors have been unlocked."};
            StartCoroutine(GameObject.FindGameObjectWithTag("Player").GetComponent<Player_Control>().StartTextInteraction(lines));
        }
        else{
            string[] lines = {"You switch on the machine, but the gears grind and the machine whines.", "You need to pull the remaining levers to start the machine."};
            StartCoroutine(GameObject.FindGameObjectWithTag("Player").GetComponent<Player_Control>().StartTextInteraction(lines));
        }
    }
}
