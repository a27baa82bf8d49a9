/*
 * Declares UnityEvent types that carry either a Color or three floats.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[System.Serializable] public class ColorChangedEvent : UnityEvent<Color>
{
}

public class HSVChangedEvent : UnityEvent<float, float, float>
{ }
