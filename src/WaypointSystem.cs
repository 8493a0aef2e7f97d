/*
 * Declares two empty MonoBehaviour component types, WayPoint and WayPointContainer.
 */
using UnityEngine;

public class WayPoint : MonoBehaviour {


}
public class WayPointContainer : MonoBehaviour {


}
