/*
 * Picks which handler Player_Control runs when a child collider of this object is hit.
 */
using UnityEngine;

public class Interactable : MonoBehaviour
{
    public InteractionType intr = InteractionType.TXT;
}
