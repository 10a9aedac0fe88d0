/*
 * Holds the lines Player_Control shows for a TXT interaction.
 */
using UnityEngine;

public class TextInteractable : MonoBehaviour
{
    public string[] lines;
}
