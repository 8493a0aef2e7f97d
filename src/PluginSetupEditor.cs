/*
 * In the editor, installs a mock microtransaction provider on the PluginManager singleton and
 * nothing else.
 */
using UnityEngine;

public class PluginSetupEditor : IPluginSetup
{
    public void Setup(PluginManager pluginManager)
    {
        PluginManager.Instance.Microtransactions = new MockMicrotransactions();
    }
}
