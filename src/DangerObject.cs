using System;
using System.Collections.Generic;
using UnityEngine;

public class DangerObject : MonoBehaviour, IDangerous
{
    // Глобальный статический список всех активных угроз на сцене
    public static readonly HashSet<IDangerous> ActiveDangers = new HashSet<IDangerous>();

    // Событие, срабатывающее при добавлении или удалении любой угрозы со сцены
    public static event Action OnDangerListChanged;

    public Transform Transform => transform;

    private void OnEnable()
    {
        // Membership follows the enabled state. HashSet ignores a duplicate add, and the event
        // fires after the set has changed.
        ActiveDangers.Add(this);
        OnDangerListChanged?.Invoke();
    }

    private void OnDisable()
    {
        ActiveDangers.Remove(this);
        OnDangerListChanged?.Invoke();
    }
}
