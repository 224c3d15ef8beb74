/*
 * Holds a reference to the SimpleObjectPool that owns this object.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class PooledObject : MonoBehaviour
{
    public SimpleObjectPool pool;
}
