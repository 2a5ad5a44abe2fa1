/*
 * Lets any object expose a transform so the compass can locate it as a danger.
 */
using UnityEngine;

public interface IDangerous
{
    public Transform Transform { get; }
}
