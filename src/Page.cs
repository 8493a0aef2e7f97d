/*
 * Holds inspector references to a blob image and text fields for five liquid amounts, a price and
 * a name.
 */
using UnityEngine;
using System.Resources;
using UnityEngine.UI;
public class Page : MonoBehaviour
{
    public Image blob;
    public Text Green;
    public Text Blue;
    public Text Black;
    public Text Red;
    public Text White;
    public Text Price;
    public Text Name;
    public void InitPage()
    {

    }
    private void Start()
    {

    }
    private void Update()
    {

    }
}
