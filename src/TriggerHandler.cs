/*
 * Sets a start state for two object groups and hides a canvas, then shows the canvas when a
 * collider tagged Player enters this trigger.
 */
using UnityEngine;

public class TriggerHandler : MonoBehaviour
{
    [Header("Настройки объектов")]
    public GameObject[] firstArray;  
    public GameObject[] secondArray; 

    [Header("Интерфейс")]
    public GameObject targetCanvas;  

    void Start()
    {
        SetArrayStatus(firstArray, true);
        SetArrayStatus(secondArray, false);

        if (targetCanvas != null)
            targetCanvas.SetActive(false);
    }

    void SetArrayStatus(GameObject[] array, bool state)
    {
        foreach (GameObject obj in array)
        {
            // Null slots are skipped, but the array itself must be assigned.
            if (obj != null)
                obj.SetActive(state);
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (targetCanvas != null)
            {
                // Nothing here hides the canvas again, so later entries only repeat the activation
                // and log.
                targetCanvas.SetActive(true);
                Debug.Log("Canvas активирован!");
            }
        }
    }
}
