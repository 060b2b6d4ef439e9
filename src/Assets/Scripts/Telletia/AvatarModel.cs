/*
 * Lists the selectable avatar models; None comes first, so it is the default value 0.
 */
using UnityEngine;

public enum AvatarModel
{
    None,Bert,Bertha,Elsa,Eric,Maxime,Sonia, Rhino, Kevin,Salamandre
}
