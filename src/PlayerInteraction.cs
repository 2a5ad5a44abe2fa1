/*
 * On an E press, casts a ray from the screen center, or from this object's forward axis when no
 * camera is found. It calls Interact on the first I_Interactable script found on the hit object or
 * its ancestors, and failing that on its descendants. This object's transform is passed as the
 * player. Most of the method logs the hit, its hierarchy path and each search result.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerInteraction : MonoBehaviour
{
    [SerializeField] private float interactionDistance = 4f;
    [SerializeField] private Camera playerCamera;

    void Start()
    {
        if (playerCamera == null)
        {
            // Falls back to the camera tagged MainCamera; if none exists, PerformRaycast uses this
            // object's own forward ray.
            playerCamera = Camera.main;
        }
    }

    void Update()
    {
        if (Keyboard.current != null && Keyboard.current.eKey.wasPressedThisFrame)
        {
            PerformRaycast();
        }
    }

    private void PerformRaycast()
    {
        Ray ray;
        if (playerCamera != null)
        {
            // Viewport point (0.5, 0.5) is the center of the camera's view.
            ray = playerCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
        }
        else
        {
            ray = new Ray(transform.position, transform.forward);
        }

        Debug.DrawRay(ray.origin, ray.direction * interactionDistance, Color.green, 2f);

        if (Physics.Raycast(ray, out RaycastHit hit, interactionDistance))
        {
            Debug.Log($"Ray hit: {hit.collider.name} (GameObject: {hit.collider.gameObject.name})");
            string hierarchyPath = hit.collider.gameObject.name;
            Transform p = hit.collider.transform.parent;
            while (p != null)
            {
                // Prepends each ancestor, so a collider Handle under Door under House logs
                // House/Door/Handle.
                hierarchyPath = p.name + "/" + hierarchyPath;
                p = p.parent;
            }
            Debug.Log($"Hierarchy path: {hierarchyPath}");

            var direct = hit.collider.GetComponent<I_Interactable>();
            // This lookup is only logged; the search below decides what gets called.
            Debug.Log($"Direct GetComponent<IInteracteble>() returned: {(direct != null ? direct.ToString() : "null")}");

            // Searches the hit object itself and then its ancestors, inactive ones included. The
            // break means only the first match gets Interact.
            MonoBehaviour[] parentScripts = hit.collider.GetComponentsInParent<MonoBehaviour>(true);
            bool foundInteractable = false;

            foreach (var script in parentScripts)
            {
                if (script is I_Interactable interactable)
                {
                    Debug.Log($"Found IInteracteble in parent: {script.GetType().Name} on GameObject {script.gameObject.name}");
                    interactable.Interact(transform);
                    foundInteractable = true;
                    break;
                }
            }

            if (!foundInteractable)
            {
                var childScripts = hit.collider.GetComponentsInChildren<MonoBehaviour>(true);
                foreach (var script in childScripts)
                {
                    if (script is I_Interactable interactable)
                    {
                        Debug.Log($"Found IInteracteble in child: {script.GetType().Name} on GameObject {script.gameObject.name}");
                        interactable.Interact(transform);
                        foundInteractable = true;
                        break;
                    }
                }
            }

            if (!foundInteractable)
            {
                Debug.Log("Nothing interactable found on hit object (no IInteracteble in hit, parents or children).");
            }
        }
        else
        {
            Debug.Log("Nothing to interact with (raycast missed).");
        }
    }
}
