// Stand-in for the Book - Page Curl Pro asset: one sheet of the book, with a page on each side.
using System;
using UnityEngine;

[Serializable]
public class Paper
{
    public GameObject Front;
    public GameObject Back;
}
