/*
 * Class that holds a single list of GameObjects.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewList
{
    public List<GameObject> newList = new List<GameObject>();
}
