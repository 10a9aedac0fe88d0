/*
 * Per-door destination settings that Player_Control reads when the player touches a Door-tagged
 * trigger.
 */
using UnityEngine;

public class Door_Controller : MonoBehaviour
{
    public int next_door = 0;
    public bool skip_mod = false;
    public bool load_scene_directly = false;
}
