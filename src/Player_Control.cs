/*
 * Drives the player. FixedUpdate moves it over ground found by downward raycasts, casts a short
 * ray on a Z press to use the object it faces, and turns a compass hand with A and D. Dialogue
 * runs through a DialogueDisplayer. Touching a Door trigger fades out through SceneControl and
 * loads a destination from RetainedInformation.door_list, shifted by the compass. The flags
 * canWalk, canTalk, canRotate and rotLock lock input during dialogue and transitions, and walking
 * stays off until SceneControl's fade-in calls enableWalk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player_Control : MonoBehaviour
{
    public LayerMask layerMask;
    Direction plrDir = Direction.FORWARD;

    [HideInInspector]
    public bool done_with_text = false;
    private bool canTalk = true;
    // A Z press seen in Update, handled by the next physics step.
    private bool zPressed = false;
    public GameObject dialogueBox;
    public Text dialogueText;
    public Image compass_hand;
    public AudioSource dialogueSound, compassSound, stepSound;
    private Animator anim;
    private float movementSpeed = 3.0f;
    private SceneControl sceneMgr;

    /// <summary>
    /// compass_rot is kept in 0 to 13, and one step turns the hand 360/14 degrees, about 25.7.
    /// SetCompassRot assumes the hand starts at the orientation for the initial value 9.
    /// </summary>
    private int compass_rot = 9;
    private int num_doors = 14;
    private float compass_rot_size = (360.0f / 14.0f);

    private GameObject intr;
    private DialogueDisplayer textout;

    private RetainedInformation rinfo;

    private bool canWalk = false;
    private bool isWalking;
    private float rotationTimer = 0;
    private float stepTimer = 0;
    private float stepDelay = 0.3f;
    private bool canRotate = true;
    /// <summary>
    /// While rotLock is set, canRotate stays false even after the 0.1 s cooldown has passed.
    /// </summary>
    private bool rotLock = false;

    void Start()
    {
        anim = gameObject.GetComponent<Animator>();
        textout = new DialogueDisplayer(dialogueBox, dialogueText, false, dialogueSound);
        sceneMgr = GameObject.FindGameObjectWithTag("SceneManager").GetComponent<SceneControl>();
        rinfo = GameObject.FindGameObjectWithTag("RetainedObject").GetComponent<RetainedInformation>();
    }
    void FixedUpdate()
    {
        if(Input.GetAxis("Horizontal") != 0  || Input.GetAxis("Vertical") != 0){
            if(canWalk){
                float rh = Input.GetAxisRaw ("Horizontal");
                float rv = Input.GetAxisRaw("Vertical");

                isWalking = Mathf.Abs(rh) + Mathf.Abs(rv) > 0;
                anim.SetBool("isWalking", isWalking);

                if(rh != 0 || rv != 0){
                    anim.SetFloat("x", rh);
                    anim.SetFloat("y", rv);
                }
                
                if(stepTimer <= 0){
                    if(rh != 0 || rv != 0){
                        stepSound.Play();
                        stepTimer = stepDelay;
                    }
                }

                // Vertical input wins when both axes are held. Pressing down sets FORWARD, which
                // getDirVec turns into -z.
                if(rv < 0)
                    plrDir = Direction.FORWARD;
                else if(rv > 0)
                    plrDir = Direction.BACK;
                else if(rh < 0)
                    plrDir = Direction.LEFT;
                else if(rh > 0)
                    plrDir = Direction.RIGHT;

                // The ray leans slightly toward the move. If it finds no ground on layerMask, the
                // x move alone is tried, then the z move alone, so the player slides along an
                // edge. z is scaled by 1.4: holding right and up moves 3 units/s in x and 4.2 in
                // z.
                RaycastHit hit;

                // Does the ray intersect any objects excluding the player layer
                if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.down + new Vector3(rh * 0.2f, 0f, rv * 0.1f)), out hit, Mathf.Infinity, layerMask))
                    gameObject.transform.position += new Vector3(rh * 1.0f, 0.0f, rv * 1.4f) * Time.deltaTime * movementSpeed;
                else if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.down + new Vector3(rh * 0.2f, 0f, 0.0f)), out hit, Mathf.Infinity, layerMask))
                    gameObject.transform.position += new Vector3(rh * 1.0f, 0.0f, 0.0f) * Time.deltaTime * movementSpeed;
                else if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.down + new Vector3(0f, 0f, rv * 0.1f)), out hit, Mathf.Infinity, layerMask))
                    gameObject.transform.position += new Vector3(0.0f, 0.0f, rv * 1.4f) * Time.deltaTime * movementSpeed;
            }
        }

        if(zPressed){
            zPressed = false;
            RaycastHit hit;

            // The ray reaches 0.75 units and starts one unit higher when facing BACK. The
            // Interactable component is read from the hit object's parent, not from the collider
            // itself.
            if (Physics.Raycast(transform.position + getDirOriginMod(), transform.TransformDirection(getDirVec()), out hit, 0.75f))
            {
                if(hit.transform.tag == "Interactable" || hit.transform.tag == "Lever" || hit.transform.tag == "Key")
                {
                    // Once got_key is set, no interaction runs.
                    if(canTalk == true && rinfo.got_key == false)
                    {
                        InteractionType t = hit.transform.parent.gameObject.GetComponent<Interactable>().intr;
                        if(t == InteractionType.TXT)
                        {
                            StartCoroutine(StartTextInteraction(hit.transform.parent.gameObject.GetComponent<TextInteractable>().lines));
                        }
                        else if(t == InteractionType.LEVER)
                        {
                            hit.transform.parent.gameObject.GetComponent<LeverController>().Activate();
                        }
                        else if(t == InteractionType.MACHINE)
                        {
                            hit.transform.parent.gameObject.GetComponent<MachineInteractable>().Interact();
                        }
                        else if(t == InteractionType.KEY)
                        {
                            hit.transform.parent.gameObject.GetComponent<Key_Controller>().Interact();
                        }
                    }
                }
            }
        }
        
        rotationTimer += Time.deltaTime;
        // Holding A or D turns the compass at most one step per 0.1 s.
        if(rotationTimer >= 0.1f){
            if(canRotate == false)
                if(rotLock == false)
                    canRotate = true;
        }

        stepTimer -= Time.deltaTime;

        if(canRotate){
            if(Input.GetButton("A")){
                compass_rot += 1;
                compass_rot %= num_doors;
                compass_hand.transform.Rotate(new Vector3(0, 0, compass_rot_size));
                canRotate = false;
                rotationTimer = 0;
                compassSound.Play();

                while(compass_rot < 0){
                    compass_rot += num_doors;
                }
            }else if(Input.GetButton("D")){
                compass_rot -= 1;
                compass_rot %= num_doors;
                compass_hand.transform.Rotate(new Vector3(0, 0, -compass_rot_size));
                compassSound.Play();
                canRotate = false;
                rotationTimer = 0;

                // C#'s % keeps the sign of the dividend, so a D press from 0 gives -1 % 14 = -1,
                // which this loop raises to 13.
                while(compass_rot < 0){
                    compass_rot += num_doors;
                }
            }
        }
    }

    private void Update() {
        // GetButtonDown is true only in the frame of the press, and a physics step may not fall in
        // that frame.
        if(Input.GetButtonDown("Z"))
            zPressed = true;
        if(Input.GetButton("Nine") && Input.GetButton("Esc")){
            Destroy(rinfo.gameObject);
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        }
    }

    /// <summary>
    /// Maps plrDir to the world axis the interact ray uses.
    /// </summary>
    private Vector3 getDirVec()
    {
        switch(plrDir)
        {
            case Direction.FORWARD:
                return Vector3.back;
            case Direction.BACK:
                return Vector3.forward;
            case Direction.LEFT:
                return Vector3.left;
            case Direction.RIGHT:
                return Vector3.right;
            default:
                return Vector3.zero;
        }
    }

    private Vector3 getDirOriginMod()
    {
        if(plrDir == Direction.BACK)
            return new Vector3(0f, 1f, 0f);
        return Vector3.zero;
    }

    private void OnTriggerEnter(Collider col) {
        if(col.gameObject.tag == "Door"){
            StartCoroutine(LoadNextScene(col.GetComponent<Door_Controller>()));
        }
    }

    /// <summary>
    /// Shows the lines one at a time and freezes walking, talking and compass turns until all are
    /// dismissed. Each line advances only on a Z press after it has fully typed out. The
    /// DialogueDisplayer coroutine is started here because that class cannot start coroutines
    /// itself.
    /// </summary>
    public IEnumerator StartTextInteraction(string[] lines)
    {
        done_with_text = false;
        canWalk = false;
        canTalk = false;
        rotLock = true;
        canRotate = false;

        dialogueBox.SetActive(true);
        anim.SetBool("isWalking", false);
        
        for(int i = 0; i < lines.Length; i++)
        {
            StartCoroutine(textout.DisplayDialogue(lines[i]));
            while(textout.finished == false || Input.GetButtonDown("Z") == false)
                yield return new WaitForSeconds(0.001f);
        }

        dialogueBox.SetActive(false);
        canWalk = true;
        done_with_text = true;
        // canTalk returns only after this delay. The Z press that closed the last line, still
        // latched in zPressed, is spent in the next physics step without reopening the same
        // interaction.
        yield return new WaitForSeconds(0.5f);
        canTalk = true;
        rotLock = false;
        yield return null;
    }

    /// <summary>
    /// Waits on SceneControl's done flag, which fadeOut clears before its first yield.
    /// </summary>
    private IEnumerator LoadNextScene(Door_Controller dc)
    {
        canWalk = false;
        canTalk = false;
        rotLock = true;
        canRotate = false;
        StartCoroutine(sceneMgr.fadeOut());
        while(sceneMgr.done == false){
            yield return new WaitForSeconds(0.01f);
        }
        // With load_scene_directly, next_door is a scene build index; otherwise it indexes
        // door_list.
        if(dc.load_scene_directly){
            UnityEngine.SceneManagement.SceneManager.LoadScene(dc.next_door);
        }
        else{
            int next = 0;
            // Example: next_door 3 with compass_rot 9 gives (3 + 9) % 14 = 12, which is
            // door_list[12], scene 2 at (-4, 3.3, 6.5). skip_mod, or holding the key, uses
            // next_door unshifted.
            if(!dc.skip_mod && !rinfo.got_key)
                next = (dc.next_door + compass_rot) % num_doors;
            else
                next = dc.next_door;
            // The spawn point and compass go into the persistent RetainedInformation for the next
            // scene's SceneControl. The load takes effect after this frame, so compass_rot is
            // stored in time.
            rinfo.spawnPlrX = RetainedInformation.door_list[next].posX;
            rinfo.spawnPlrY = RetainedInformation.door_list[next].posY;
            rinfo.spawnPlrZ = RetainedInformation.door_list[next].posZ;
            UnityEngine.SceneManagement.SceneManager.LoadScene(RetainedInformation.door_list[next].scene);
            rinfo.compass_rot = compass_rot;
        }
        yield return null;
    }

    public void enableWalk(){
        canWalk = true;
    }

    public void SetCompassRot(int r)
    {
        compass_rot = r;
        // Turns the hand by (r - 9) % 14 steps from its start. r 12 gives 3 steps, about 77.1
        // degrees, and r 2 gives -7 steps, about -180. The call also starts the 0.1 s rotation
        // cooldown.
        compass_hand.transform.Rotate(new Vector3(0, 0, (compass_rot_size * ((r - 9) % num_doors))));
        canRotate = false;
        rotationTimer = 0;
    }
}
