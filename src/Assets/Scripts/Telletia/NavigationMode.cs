/*
 * Selects first- or third-person navigation; FirstPerson is 0, the default value.
 */
using UnityEngine;

public enum NavigationMode
{
    FirstPerson,ThirdPerson
}
