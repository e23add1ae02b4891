/*
 * Orders raycast hits nearest first by comparing each hit's distance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CompareRaycastHit : IComparer<RaycastHit> {
    public int Compare (RaycastHit x, RaycastHit y) {
        return x.distance.CompareTo (y.distance);
    }
}
