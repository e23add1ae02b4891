/*
 * On Start, this initializes the sibling Monster with its own ID and false.
 */
using UnityEngine;

public class Scarecrow : MonoBehaviour {
    void Start()
    {
        var monster = transform.GetComponent<Monster>();
        monster.Init(monster.ID, false);
    }
}
