/*
 * A component with no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;
using System.Collections;using UnityEngine.UI;


public class ButtonPlaySoundOnClick : MonoBehaviour {

}
