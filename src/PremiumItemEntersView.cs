/*
 * Plays a punch animation on the images under this object when its view is selected. Awake records
 * each child's local position, rotation and scale by index. SelectedView stops running tweens,
 * restores those records and then punches each image child with an offset that flips sign and
 * grows from one image to the next. Texts under the parent stay hidden, except direct Text
 * children of this object, which are enabled again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PremiumItemEntersView : MonoBehaviour
{
    private List<Vector3> _scales;
    private List<Vector3> _positions;
    private List<Quaternion> _rotations;

    /// <summary>
    /// A per-image factor. It starts at startingOffset and is multiplied by multiplyOffset after
    /// each image, so the defaults give 0.3, -0.6, 1.2 and -2.4.
    /// </summary>
    private float _offset;

    [Header("iTween Parameters for parallax")]
    public Vector3 punchScale = new Vector3(0.1f,0.1f,0f);
    public Vector3 punchPosition = new Vector3(500f, 1f, 0f);
    public float punchTimeScale = 1.15f;
    public float punchTimePosition = 1.15f;
    public float multiplyOffset = -2f;
    public float startingOffset = 0.3f;

    private void Awake()
    {
        _scales = new List<Vector3>();
        _positions = new List<Vector3>();
        _rotations = new List<Quaternion>();
        for (int i = 0; i < transform.childCount; i++)
        {
            _scales.Add(transform.GetChild(i).localScale);
            _positions.Add(transform.GetChild(i).localPosition);
            _rotations.Add(transform.GetChild(i).localRotation);
        }
    }

    public void SelectedView()
    {

        // This searches the parent, so sibling views' texts are hidden as well as this object's
        // own.
        Text[] texts = transform.parent.GetComponentsInChildren<Text>();
        foreach (Text text in texts)
        {
            text.enabled = false;
        }

        _offset = startingOffset;
        // With no arguments this stops tweens on every object. safetyReset then undoes any
        // half-finished punch before new punches start.
        iTween.Stop();
        safetyReset();
        foreach (Transform child in transform)
        {
            // The loop ends at the first child that has more than four iTween components, so later
            // children get no punch and their texts stay disabled.
            if(child.GetComponents<iTween>().Length > 4)
            {
                return;
            }
            if (child.GetComponent<Image>())
            {
                // With the default values the first image punches by (500, 1, 0) × 0.3 = (150,
                // 0.3, 0).
                iTween.PunchPosition(child.gameObject, punchPosition * _offset, punchTimePosition);
                iTween.PunchScale(child.gameObject, punchScale * _offset, punchTimeScale);
                _offset *= multiplyOffset;
            }
            else if (child.GetComponent<Text>())
            {
                child.GetComponent<Text>().enabled = true;
            }

        }
    }

    private void safetyReset()
    {
        // The records are matched by child index, so the child count and order must not change
        // after Awake.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).localPosition = _positions[i];
            transform.GetChild(i).localRotation = _rotations[i];
            transform.GetChild(i).localScale = _scales[i];
        }
    }

}
