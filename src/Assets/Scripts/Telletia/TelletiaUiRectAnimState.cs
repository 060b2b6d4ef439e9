/*
 * Four stages of a rect's open/close animation.
 */
using UnityEngine;

public enum TelletiaUiRectAnimState
{
    Closed,
    Closing,
    Opening,
    Opened
}
