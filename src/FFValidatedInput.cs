/*
 * Input field that accepts only letters, digits and spaces, by hooking Validate into UIInput's
 * onValidate in Awake.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Validated Input")]
public class FFValidatedInput : UIInput
{
    void Awake()
    {
        onValidate += this.Validate;
    }

    public char Validate(string lText, int lCharIndex, char lAddedChar)
    {
        if (lAddedChar != ' ' && !Char.IsLetterOrDigit(lAddedChar))
        {
            // Returning '\0' drops the typed character.
            return '\0';
        }
        return lAddedChar;
    }
}
