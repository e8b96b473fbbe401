/*
 * Serializable wrapper around a string array, so arrays of text parts can be edited as elements in
 * the Unity inspector.
 */
using System;

[Serializable]
public class TextList
{
    public string[] textPart;
}
