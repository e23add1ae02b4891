/*
 * Three-value enum: Note is 0, L is 1, R is 2.
 */
using UnityEngine;

public enum Collidedirection
{
    Note,
    L,
    R,
}
