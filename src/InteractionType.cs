/// <summary>
/// What an interactable does when the player presses Z in front of it.
/// </summary>
public enum InteractionType
{
    TXT,
    LEVER,
    MACHINE,
    KEY
}
