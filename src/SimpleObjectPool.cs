/*
 * Keeps reusable copies of a prefab: inactive instances wait on a stack under this object,
 * GetObject pops one or creates a new one and activates it, and ReturnObject deactivates it,
 * reparents it here and pushes it back. When a prefab is set, Start fills the stack up to
 * PrePoolAmount. Each new instance that has a PooledObject component gets this pool assigned to
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleObjectPool : MonoBehaviour
{
    public GameObject prefab;
    public int PrePoolAmount;

    private Stack<GameObject> _inactiveInstances = new Stack<GameObject>();

    private void Start()
    {
        if (prefab == null)
        {
            return;
        }
        for (int i = _inactiveInstances.Count; i < PrePoolAmount; i++)
        {
            ReturnObject(CreateInstance());
        }
    }

    public GameObject GetObject()
    {
        GameObject instance = null;
        // Popped entries that compare equal to null, such as destroyed objects, are dropped until
        // a live instance turns up or the stack is empty.
        while (instance == null && _inactiveInstances.Count > 0)
        {
            instance = _inactiveInstances.Pop();
        }
        if (instance == null)
        {
            instance = CreateInstance();
        }
        instance.SetActive(true);
        return instance;
    }

    public void ReturnObject(GameObject pObject)
    {
        pObject.SetActive(false);
        pObject.transform.SetParent(transform);
        // A second return of the same instance is not pushed again, so one object is never handed
        // out twice; the check scans the whole stack.
        if (!_inactiveInstances.Contains(pObject))
        {
            _inactiveInstances.Push(pObject);
        }
    }

    private GameObject CreateInstance()
    {
        GameObject instance = Instantiate(prefab, transform);
        PooledObject pooledObject = instance.GetComponent<PooledObject>();
        if (pooledObject != null)
        {
            pooledObject.pool = this;
        }
        return instance;
    }
}
