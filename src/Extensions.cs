using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
    public static void SetParentAtZero(this Transform pTransform, Transform pParent)
    {
        pTransform.SetParent(pParent);
        pTransform.localPosition = Vector3.zero;
        pTransform.localRotation = Quaternion.identity;
        pTransform.localScale = Vector3.one;
    }

    public static void SetLayer(this GameObject pGameObject, int pLayer, bool pRecursive)
    {
        pGameObject.layer = pLayer;
        if (!pRecursive)
        {
            return;
        }
        foreach (Transform child in pGameObject.transform)
        {
            child.gameObject.SetLayer(pLayer, true);
        }
    }

    public static T RandomItem<T>(this List<T> pList)
    {
        return pList[Random.Range(0, pList.Count)];
    }

    public static T RandomItem<T>(this List<T> pList, int pSeed)
    {
        return pList[(Random.Range(0, pList.Count) + Mathf.Abs(pSeed)) % pList.Count];
    }

    public static void Shuffle<T>(this List<T> pList)
    {
        for (int i = pList.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = pList[i];
            pList[i] = pList[j];
            pList[j] = temp;
        }
    }

    public static bool GetRandomBoolean(int pPercent)
    {
        return Random.Range(0, 100) < pPercent;
    }

    public static bool Vector3Equal(this Vector3 pVector, Vector3 pOther)
    {
        return (pVector - pOther).sqrMagnitude < 0.000001f;
    }
}
