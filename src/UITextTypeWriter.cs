/*
 * Reveals a string in the sibling Text one character at a time through a coroutine, waiting
 * _characterDelay seconds after each character, then runs an optional callback. TypeText, SetText
 * and Clear all stop any running reveal first, so only one reveal runs at a time.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UITextTypeWriter : MonoBehaviour
{
    [SerializeField]
    private float _characterDelay = 0.03f;

    private Text _text;
    private Coroutine _typeCoroutine;

    private Text Text
    {
        get
        {
            if (_text == null)
            {
                _text = GetComponent<Text>();
            }
            return _text;
        }
    }

    public void TypeText(string pText)
    {
        TypeText(pText, null);
    }

    public void TypeText(string pText, Action pOnComplete)
    {
        SetText(string.Empty);
        // Unity cannot start a coroutine on an inactive object, so the full text is set at once
        // and the callback runs straight away.
        if (!gameObject.activeInHierarchy)
        {
            Text.text = pText;
            if (pOnComplete != null)
            {
                pOnComplete();
            }
            return;
        }
        _typeCoroutine = StartCoroutine(TypeRoutine(pText, pOnComplete));
    }

    public void SetText(string pText)
    {
        if (_typeCoroutine != null)
        {
            StopCoroutine(_typeCoroutine);
            _typeCoroutine = null;
        }
        Text.text = pText;
    }

    public void Clear()
    {
        SetText(string.Empty);
    }

    private IEnumerator TypeRoutine(string pText, Action pOnComplete)
    {
        // Counting from 1 shows at least one character per step: "abc" shows "a", "ab", then
        // "abc", and the callback runs only after the delay that follows the last character.
        for (int i = 1; i <= pText.Length; i++)
        {
            Text.text = pText.Substring(0, i);
            yield return new WaitForSeconds(_characterDelay);
        }
        _typeCoroutine = null;
        if (pOnComplete != null)
        {
            pOnComplete();
        }
    }
}
