/*
 * Asset holding ten digit sprites, looked up by index.
 */
using UnityEngine;

public class DigitAtlas : ScriptableObject
{
    public Sprite[] _digits = new Sprite[10];

    public Sprite GetDigit(int digit)
    {
        // Index is used as given, so it must be within the array's bounds.
        return _digits[digit];
    }
}
