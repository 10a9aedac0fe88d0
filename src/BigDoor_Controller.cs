/*
 * Tells SceneControl which way to swing this door leaf once the machine runs.
 */
using UnityEngine;

public class BigDoor_Controller : MonoBehaviour
{
    public bool RightDoor = false;
}
