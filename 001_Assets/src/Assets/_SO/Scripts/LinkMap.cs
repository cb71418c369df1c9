/*
 * Serializable link between two int positions, carrying type and level; the constructor always
 * leaves isDouble false.
 */
using UnityEngine;

[System.Serializable]
public class LinkMap
{
    public int pos1;
    public int pos2;
    public int type;
    public int level;
    public bool isDouble;

    public LinkMap(int _x, int _y, int _type, int _level)
    {
        pos1 = _x;
        pos2 = _y;
        type = _type;
        level = _level;
        isDouble = false;
    }
}
