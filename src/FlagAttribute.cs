/*
 * Unity property attribute holding an optional enum name, which stays null when built without
 * arguments.
 */
using UnityEngine;

public class FlagAttribute : PropertyAttribute {
    public FlagAttribute() {}
    public FlagAttribute(string name) => enumName = name;

    public string enumName;
}
