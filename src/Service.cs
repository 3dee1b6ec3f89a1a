/*
 * Base MonoBehaviour that gives services an empty Setup hook to override.
 */
using UnityEngine;

public class Service : MonoBehaviour
{
    public virtual void Setup() { }
}
