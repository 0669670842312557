/*
 * Pairs a tile GameObject with a creation time given to its constructor.
 */
using UnityEngine;

internal class Tile
{
    public GameObject theTile;
    public float creationTime;
    public Tile(GameObject t,float ct)
    {
        theTile = t;
        creationTime = ct;
    }
}
