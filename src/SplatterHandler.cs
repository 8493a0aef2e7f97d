/*
 * Manages paint splashes and the stencil numbers that tie each splash to the surfaces it may draw
 * on. Both create methods keep at most maxCount splash objects and reuse the oldest first. Each
 * splash gets a Splatter record linking its material, its surface materials and a shared value
 * written to every material's _StencilValue. Static splashes use value 1 across several surfaces.
 * A dynamic splash reuses the value of a record on the same surface material, or takes the lowest
 * free value up to range, releasing one when none is free.
 */
using System.Collections.Generic;
using UnityEngine;

public class SplatterHandler : MonoBehaviour
{
    private static SplatterHandler instance;

    /// <summary>
    /// Found with FindObjectOfType the first time it is read and cached afterwards; it stays null
    /// while no SplatterHandler exists in the scene.
    /// </summary>
    public static SplatterHandler Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SplatterHandler>();
            }

            return instance;
        }
    }
    /// <summary>
    /// Upper bound of the stencil search; 16 lets values 1 to 16 be handed out.
    /// </summary>
    public int range = 16;
    /// <summary>
    /// At most this many splash objects exist at once; past that, the oldest one is moved to the
    /// new spot.
    /// </summary>
    int maxCount = 3;

    /// <summary>
    /// One record per splash: its own material, either one connected surface material (dynamic) or
    /// a list of shared ones (static), and the stencil value they share.
    /// </summary>
    public class Splatter
    {
        public GameObject splashObject;
        public Material splatterMaterial;
        public Material connectedEnvironmentMaterial;
        public List<Material> sharedSplatterMaterials;
        public int stencilValue;
    }
    /// <summary>
    /// splatters holds the records the stencil search reads; splats keeps splash objects in
    /// creation order, so index 0 is the oldest.
    /// </summary>
    List<Splatter> splatters = new List<Splatter>();
    List<GameObject> splats = new List<GameObject>();
    public void CreateDynamicSplash(Transform objectToSplashTo, Vector3 positionToSplash, Color color , int rotation, SplatterObject.SplatterTypes type)
    {
        // Pickups never receive a splash.
        if (objectToSplashTo.GetComponent<GamePlayModifierPickUp>() != null)
        {
            return;
        }
        if (splats == null)
        {
            splats = new List<GameObject>();
        }
        GameObject splash = null;
        if (splats.Count < maxCount)
        {
            // Placed 0.1 units towards negative z from the hit point and rotated about z by the
            // given degrees.
            splash = Instantiate(ConfigDatabase.Instance.splashObject, new Vector3(positionToSplash.x, positionToSplash.y, positionToSplash.z - 0.1f), Quaternion.Euler(new Vector3(0, 0, rotation)));
        }
        else
        {
            splash = splats[0];
            splats.RemoveAt(0);
            // The reused splash drops its old records and moves to the new hit point.
            splatters.RemoveAll(s => s.splashObject == splash);
            splash.transform.position = new Vector3(positionToSplash.x, positionToSplash.y, positionToSplash.z - 0.1f);
            splash.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotation));
        }
        // Splashes on spikes are not parented to them. Other surfaces carry the splash, using
        // their first child when they have children, while keeping its world position.
        if (objectToSplashTo.GetComponent<SpikeKillOnContact>() == null)
        {
            if (objectToSplashTo.childCount > 0)
            {
                splash.transform.SetParent(objectToSplashTo.transform.GetChild(0).transform, true);
            }
            else
            {
                splash.transform.SetParent(objectToSplashTo, true);
            }
        }
        SplatterObject splatterObj = splash.GetComponent<SplatterObject>();
        Splatter splatter = new Splatter();
        splatter.splashObject = splash;
        splatter.splatterMaterial = splash.GetComponent<SpriteRenderer>().material;
        // Renderer.material hands back the renderer's own material instance, so tempMat is the
        // same object and can be matched against earlier records.
        splatter.connectedEnvironmentMaterial = objectToSplashTo.GetComponentInChildren<SpriteRenderer>().material;
        Material tempMat = objectToSplashTo.GetComponentInChildren<SpriteRenderer>().material;

        // If an earlier record uses the same surface material, the new splash takes that record's
        // stencil so both share the surface's value; the last match wins.
        if (splatters.Count > 0)
        {
            for (int i = 0; i < splatters.Count; i++)
            {
                if (splatters[i].connectedEnvironmentMaterial != null && splatters[i].connectedEnvironmentMaterial == tempMat)
                {
                    splatter.connectedEnvironmentMaterial = splatters[i].connectedEnvironmentMaterial;
                    splatter.stencilValue = splatters[i].stencilValue;
                }
            }
        }
        // Zero means no record matched: the first free value is taken, or, when the search returns
        // 0, a value is released from other splashes.
        if (splatter.stencilValue == 0)
        {
            splatter.stencilValue = SearchForFirstAvaialableStencilValue() == 0 ? SearchAndReleaseStencilValue() : SearchForFirstAvaialableStencilValue();
        }
        // Splash and surface must carry the same _StencilValue for the stencil to pair them.
        splatter.splatterMaterial.SetInt("_StencilValue", splatter.stencilValue);
        // The tint is a random Profile fluid colour scaled to 70%, then given alpha 0.9; for
        // example (1, 0.5, 0) becomes (0.7, 0.35, 0).
        Color newColor = Profile.Instance.fluidColors[Random.Range(0, Profile.Instance.fluidColors.Length)].color * .7f;
        newColor.a = 0.9f;
        splatterObj.color = newColor;
        splatter.connectedEnvironmentMaterial.SetInt("_StencilValue", splatter.stencilValue);
        splatterObj.stencil = splatter.stencilValue;
        splatterObj.Initialize(type);
        // Record and object are appended last, so splats keeps its oldest-first order.
        splatters.Add(splatter);
        splats.Add(splash);
    }


     /// <summary>
     /// One splash is shared by several surfaces: the splash and every listed surface material get
     /// stencil 1, so it can show on any of them. It is not parented, and its tint uses alpha 0.5.
     /// </summary>
     public void CreateStaticSplash(List<Transform> splashSharedWIthTheseObjects, Vector3 positionToSplash, Color color, int rotation, SplatterObject.SplatterTypes type)
    {

        if (splats == null)
        {
            splats = new List<GameObject>();
        }
        GameObject splash = null;
        if (splats.Count < maxCount)
        {
            splash = Instantiate(ConfigDatabase.Instance.splashObject, new Vector3(positionToSplash.x, positionToSplash.y,  positionToSplash.z - 0.1f), Quaternion.Euler(new Vector3(0, 0, rotation )));
        }
        else
        {
            splash = splats[0];
            splats.RemoveAt(0);
            // The reused splash drops its old records and moves to the new hit point.
            splatters.RemoveAll(s => s.splashObject == splash);
            splash.transform.position = new Vector3(positionToSplash.x, positionToSplash.y, positionToSplash.z - 0.1f);
            splash.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotation));
        }
        SplatterObject splatterObj = splash.GetComponent<SplatterObject>();
        Splatter splatter = new Splatter();
        splatter.splashObject = splash;
        splatter.splatterMaterial = splash.GetComponent<SpriteRenderer>().material;

        List<Material> temp = new List<Material>();
        foreach(var item in splashSharedWIthTheseObjects)
        {
            // Uses the object's own renderer if it has one, otherwise the first renderer found in
            // its children.
            if (item.GetComponent<SpriteRenderer>() != null)
            {
                temp.Add(item.GetComponent<SpriteRenderer>().material);
            }
            else
            {
                temp.Add(item.GetComponentInChildren<SpriteRenderer>().material);
            }
        }

        splatter.sharedSplatterMaterials = temp;

        splatter.stencilValue = 1;
        splatter.splatterMaterial.SetInt("_StencilValue", splatter.stencilValue);
        Color newColor = Profile.Instance.fluidColors[Random.Range(0, Profile.Instance.fluidColors.Length)].color * .7f;
        newColor.a = 0.5f;
        splatterObj.color = newColor;
        foreach (var item in splatter.sharedSplatterMaterials)
        {
            item.SetInt("_StencilValue", splatter.stencilValue);
        }
        splatterObj.stencil = splatter.stencilValue;
        splatterObj.Initialize(type);
        splatters.Add(splatter);
        splats.Add(splash);
    }

    //Search For the First NOT USED SPLASH ID
    int SearchForFirstAvaialableStencilValue()
    {
        // Returns the smallest value from 1 to range that no record uses, 1 when there are no
        // records, and 0 when all are taken; records using 1 and 2 give 3.
        int tempSearchedValue = 0;
        for (int i = 1; i < range + 1; i++)
        {
            bool isUsed = false;
            if (splatters.Count > 0)
            {

                foreach (var item in splatters)
                {
                    if (i == item.stencilValue)
                    {
                        isUsed = true;
                        break;
                    }
                }
            }
            else
            {
                tempSearchedValue = 1;
                break;
            }
            if (!isUsed)
            {
                tempSearchedValue = i;
                break;
            }
        }
        return tempSearchedValue;
    }

    //No avaialbale slot for Splash: Search first offcreen splatter and Release that id
    int SearchAndReleaseStencilValue()
    {
        // Frees a stencil value by destroying each splash that uses it and setting its surface
        // materials back to 0, then returns the value for reuse.
        Splatter splatterToAllocate = null;
        int stencilValueToSearch = 0;
        // First choice is any dynamic splash (statics hold 1 and have no connected surface) more
        // than 30 units from the main camera.
        for (int i = 0; i < splatters.Count; i++)
        {
            if (splatters[i].stencilValue != 1 && Vector2.Distance(splatters[i].splashObject.transform.position, Camera.main.transform.position) > 30f)
            {
                stencilValueToSearch = splatters[i].stencilValue;
                splatterToAllocate = splatters[i];
                break;
            }
        }

        if (stencilValueToSearch == 0)
        {
            // With no distant candidate, a random value is picked; Random.Range with ints excludes
            // the upper bound, so it lies from 2 to range - 1.
            stencilValueToSearch = Random.Range(2, range);
            foreach (var item in splatters)
            {
				if (item.stencilValue == stencilValueToSearch)
				{
					splatterToAllocate = item;
					break;
				}
			}
        }

        splatters.Remove(splatterToAllocate);
        // Other records holding the same value are removed and destroyed too, so nothing keeps
        // drawing with the value being handed out.
        List<Splatter> sharedSplatters = new List<Splatter>();
        foreach (var item in splatters)
        {
            if(item.stencilValue == stencilValueToSearch)
            {
                sharedSplatters.Add(item);
            }
        }

        if (sharedSplatters.Count == 0)
        {
            splatterToAllocate.connectedEnvironmentMaterial.SetInt("_StencilValue", 0);
        }
        else
        {
           

            splatterToAllocate.connectedEnvironmentMaterial.SetInt("_StencilValue", 0);
            for (int i = 0; i < sharedSplatters.Count; i++)
            {
                splatters.Remove(sharedSplatters[i]);
                sharedSplatters[i].connectedEnvironmentMaterial.SetInt("_StencilValue", 0);
                Destroy(sharedSplatters[i].splashObject);
                splats.Remove(sharedSplatters[i].splashObject);
            }
        }
        Destroy(splatterToAllocate.splashObject);
        // The destroyed objects leave splats as well, so the pool count drops and the next create
        // instantiates a fresh splash.
        splats.Remove(splatterToAllocate.splashObject);
        return stencilValueToSearch;
    }

	/// <summary>
	/// Destroys every recorded splash and empties both lists; surface materials keep whatever
	/// stencil value they were last given.
	/// </summary>
	public void DistroyAllSplatter()
	{
		foreach (var splash in splatters)
		{
            Destroy(splash.splashObject);
		}

        splatters.Clear();
        splats.Clear();
	}
}
