/*
 * Sets up the Android plugins on the shared PluginManager. It assigns a social manager, then a
 * Google Play billing provider with its product list, then a Google Play cloud save. Each service
 * is stored on PluginManager, either in a static field or through PluginManager.Instance. The
 * billing provider is initialized only after its products are added.
 */
using UnityEngine;

public class PluginSetupAndroid : IPluginSetup
{
    public void Setup(PluginManager pluginManager)
    {
        // Services are set up in a fixed order: social platform, billing, analytics, then cloud
        // save.
        SetupGamePlatform(pluginManager);

        SetupMicrotranzactions(pluginManager);

        SetupAnalyitcs(pluginManager);
        SetupCloudSave(pluginManager);
    }

    private void SetupAnalyitcs(PluginManager pluginManager)
    {
        
    }

    private static void SetupCloudSave(PluginManager pluginManager)
    {
        // The instance is stored in the static field before Initialize runs, so the service is
        // reachable from PluginManager while it initializes.
        PluginManager.cloudSave = new GooglePlayCloudSave();
        PluginManager.cloudSave.Initialize();
    }

    private static void SetupMicrotranzactions(PluginManager pluginManager)
    {
        var microtransavtions = new GoogleMicrotransactions();
	    microtransavtions.publicKey =
		    "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	    // The provider is attached to the singleton before any product is added, and the following
	    // calls reach it through the Microtransactions property.
	    PluginManager.Instance.Microtransactions = microtransavtions;

	    // Each product pairs an internal ID, which is the eIAP enum name, with a store product
	    // string; for example, eIAP.noAds is registered as "giu_dash_noads".
	    pluginManager.Microtransactions.AddProduct(eIAP.infiniteContinue.ToString(), "giu_dash_infinitecontinue");
	    pluginManager.Microtransactions.AddProduct(eIAP.coinPackLite.ToString(), "giu_dash_coinpacklite");
	    pluginManager.Microtransactions.AddProduct(eIAP.coinPackMedium.ToString(), "giu_dash_coinpackmedium");
	    pluginManager.Microtransactions.AddProduct(eIAP.coinAndTokePack.ToString(), "giu_dash_coinandtokenpack");
	    pluginManager.Microtransactions.AddProduct(eIAP.infiniteLiquid.ToString(), "giu_dash_infiniteliquid");
	    pluginManager.Microtransactions.AddProduct(eIAP.tokenPackLite.ToString(), "giu_dash_tokenpacklite");
	    pluginManager.Microtransactions.AddProduct(eIAP.tokenPackMedium.ToString(), "giu_dash_tokenpackmedium");
	    pluginManager.Microtransactions.AddProduct(eIAP.recipeBook.ToString(), "giu_dash_recipebook");
	    pluginManager.Microtransactions.AddProduct(eIAP.unlockGates.ToString(), "giu_dash_gates");
	    pluginManager.Microtransactions.AddProduct(eIAP.noAds.ToString(), "giu_dash_noads");
	    // Billing starts once every product is registered.
	    pluginManager.Microtransactions.Initialize();

	}

    

    private static void SetupGamePlatform(PluginManager pluginManager)
    {
        // Only the static social field is set here; the pluginManager argument is not used.
        PluginManager.social = new SocialManager();
    }
}
