/*
 * Static utilities for tinting character models and for swapping items attached to a node. The
 * tint methods walk every MeshRenderer under a transform, inactive ones included. They only touch
 * materials whose shader is named Custom/MatcapComp. They split renderers on whether the name
 * contains "_Head", so heads and everything else are colored separately. SetItemOnNode removes an
 * existing CharacterCustomizationItem under the parent before it instantiates the new prefab
 * there.
 */
using UnityEngine;

public static class Helpers
{
    /// <summary>
    /// Color is a struct, so the caller's value is untouched; e.g. (1,0,0,1) with alpha 0.5 returns
    /// (1,0,0,0.5).
    /// </summary>
    public static Color GetColorWithSetAlpha(Color pColor, float pAlpha)
    {
        Color c = pColor;
        c.a = pAlpha;
        return c;
    }

    public static void SetHeadColor(Transform pTransform, Color pColor)
    {
        var renderers = pTransform.GetComponentsInChildren<MeshRenderer>(true);

        foreach (var rend in renderers)
        {
            if (!rend.name.Contains("_Head")) continue;
            // Reading Renderer.materials gives this renderer its own material instances, so the
            // tint does not spread to other objects that share the asset.
            foreach (var mat in rend.materials)
            {
                var shader = mat.shader;
                if (shader.name.Equals("Custom/MatcapComp"))
                    mat.SetColor("_DiffuseColor", pColor);
            }
        }
    }

    public static void SetColorOnItem(Transform pItemTransform, Color pColor)
    {
        var renderers = pItemTransform.GetComponentsInChildren<MeshRenderer>(true);

        foreach (var rend in renderers)
        {
            if (rend.name.Contains("_Head")) continue;
            foreach (var mat in rend.materials)
            {
                var shader = mat.shader;
                if (shader.name.Equals("Custom/MatcapComp"))
                {
                    mat.SetColor("_DiffuseColor", pColor);
                    // Materials with _Metal equal to 1 also get the reflection tint, so their
                    // reflections match the diffuse color.
                    if (mat.GetInt("_Metal") == 1) mat.SetColor("_ReflectionColor", pColor);
                }
            }
        }
    }

    internal static GameObject SetItemOnNode(CharacterCustomizationItem pItemPrefab, Transform pParent)
    {
        // Removing the old item first keeps one item per node, although Unity's Destroy only takes
        // effect at the end of the frame.
        DestroyCurrentItem(pParent);
        GameObject item = Object.Instantiate(pItemPrefab.gameObject);
        item.transform.SetParent(pParent);
        // After parenting, the local transform is reset so the item sits at the node's origin with
        // the node's orientation and scale, whatever the prefab's own values were.
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
        item.transform.localRotation = Quaternion.identity;
        item.SetLayer(pParent.gameObject.layer, true);
        return item;
    }

    internal static void DestroyCurrentItem(Transform pParent)
    {
        // GetComponentInChildren finds only the first active match, so at most one item is
        // removed; if none is found, nothing happens.
        var characterItem = pParent.GetComponentInChildren<CharacterCustomizationItem>();
        if (characterItem != null)
            GameObject.Destroy(characterItem.gameObject);
    }

    /// <summary>
    /// Spawns an unparented sphere primitive at a world position for visual checks. Its collider
    /// stays off unless pUseCollider is true, and nothing here ever destroys it.
    /// </summary>
    public static void CreateDebugSphere(Vector3 aPos, Color aColor, float aScale = 0.25f, bool pUseCollider = false)
    {
        var go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        go.transform.localScale = Vector3.one * aScale;
        go.GetComponent<Renderer>().material.color = aColor;
        go.transform.position = aPos;
        go.GetComponent<Collider>().enabled = pUseCollider;
    }
}
