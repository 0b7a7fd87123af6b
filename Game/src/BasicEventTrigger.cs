using UnityEngine;

/// <summary>
/// The touch area of a tile; the tile switches it on and off.
/// </summary>
public class BasicEventTrigger : MonoBehaviour
{
}
