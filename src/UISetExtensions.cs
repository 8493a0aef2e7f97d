/*
 * Finds Toggle's non-public two-parameter Set method once, by reflection in the static
 * constructor, and exposes it as an extension so a toggle's value can be set with or without
 * firing its callbacks.
 */
using System.Reflection;
using UnityEngine.UI;

public static class UISetExtensions {
    static MethodInfo toggleSetMethod;

    static UISetExtensions() {
        MethodInfo[] methods = typeof(Toggle).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic);
        for (int i = 0; i < methods.Length; i++) {
            var method = methods[i];
            if (method.Name == "Set" && method.GetParameters().Length == 2) {
                toggleSetMethod = method;
                break;
            }
        }
    }

    public static void Set(this Toggle instance, bool value, bool sendCallback) {
        toggleSetMethod.Invoke(instance, new object[] {
            value, sendCallback
        });
    }
}
