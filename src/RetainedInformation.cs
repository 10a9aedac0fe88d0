/*
 * Holds state that survives scene loads: the next spawn point, the compass value, lever and
 * machine progress, whether the key is held, and a static table of door destinations. Door_Info
 * pairs a scene build index with the spawn coordinates for that doorway.
 */
using UnityEngine;

public class Door_Info{
    public int scene;
    public float posX;
    public float posY;
    public float posZ;
    public Door_Info(int s, float x, float y, float z){
        scene = s;
        posX = x;
        posY = y;
        posZ = z;
    }
}

public class RetainedInformation : MonoBehaviour
{
    [HideInInspector]
    public static RetainedInformation instance;
    
    [HideInInspector]
    public float spawnPlrX;
    [HideInInspector]
    public float spawnPlrY;
    [HideInInspector]
    public float spawnPlrZ = 0.52f;

    [HideInInspector]
    public Direction plrDir;

    /// <summary>
    /// The table has sixteen entries. Player_Control's shifted index stays in 0 to 13 for a
    /// non-negative next_door, so the last two entries need an unshifted next_door.
    /// </summary>
    [HideInInspector]
    public static Door_Info[] door_list =
    {
        new Door_Info(2, 0.0f, 0.52f, -8.5f),
        new Door_Info(3, -6, 0.52f, -3),
        new Door_Info(4, 0.0f, 0.52f, -8.5f),
        new Door_Info(2, 8, 0.52f, -3),

        new Door_Info(2, 0.0f, 0.52f, 3.75f),
        new Door_Info(5, 7, 0.52f, -3.5f),
        new Door_Info(2, -7.5f, 0.52f, -3.5f),
        new Door_Info(6, 0.0f, 0.52f, 3.5f),

        new Door_Info(7, -6, 0.52f, -3),
        new Door_Info(3, 10.5f, -2.8f, -3.43f),
        new Door_Info(8, -3.5f, 0.52f, -9),
        new Door_Info(8, 3.5f, 0.52f, -9),
        
        new Door_Info(2, -4.0f, 3.3f, 6.5f),
        new Door_Info(2, 3.7f, 3.3f, 6.5f),
        new Door_Info(8, 0f, 0.52f, -1.5f),
        new Door_Info(9, 0f, 0.52f, -9),
    };
    
    [HideInInspector]
    public int compass_rot = 0;
    [HideInInspector]
    public int num_switches_left = 4;

    public GameObject player;
    public AudioSource music;
    
    [HideInInspector]
    public bool active_blue_switch, active_red_switch, active_green_switch, active_purple_switch, machine_active, got_key;

    void Start()
    {
        // A duplicate is marked persistent too, but it is destroyed at once. After the kept
        // instance is destroyed, Unity's overloaded == makes instance compare equal to null, so a
        // later copy can take over.
        DontDestroyOnLoad(gameObject);
        if(instance == null){
            instance = this;
        }
        else{
            Destroy(gameObject);
        }
    }
}
