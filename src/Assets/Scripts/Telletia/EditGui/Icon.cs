/*
 * Names message icon kinds; None is -1, so Success is 0 and is the default value.
 */
using UnityEngine;

public enum IconType
{ 
    None = -1,Success,Error,Warning,Question
}
