using UnityEngine;

/// <summary>
/// Something the player can use with E. PlayerInteraction passes its own transform so the object can
/// react to where the player stands.
/// </summary>
public interface I_Interactable
{
    void Interact(Transform playerTransform);
}
