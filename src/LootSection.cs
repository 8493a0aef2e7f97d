/*
 * Serializable grouping of a progress bar, an integer star count and a reward container.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public struct LootSection {
    public ProgressBar progressbar;
    public int starCount;
    public RewardContainer rContainer;
}
