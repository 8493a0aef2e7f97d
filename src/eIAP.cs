/*
 * Serializable purchase product identifiers: none plus ten products.
 */
using System;
using UnityEngine;

[Serializable]
public enum eIAP
{
    /// <summary>
    /// The values are explicit, so each number stays fixed even if members are reordered.
    /// </summary>
    none                = 0,
    infiniteContinue    = 1,
    coinPackLite        = 2,
    coinPackMedium      = 3,
    coinAndTokePack     = 4,
    infiniteLiquid      = 5,
    tokenPackLite       = 6,
    tokenPackMedium     = 7,
    recipeBook          = 8,
    unlockGates         = 9,
    noAds               = 10
}
