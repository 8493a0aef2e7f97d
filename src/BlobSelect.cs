/*
 * On start, adds one instance of the glass prefab to the container for each blob the player owns.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlobSelect : MonoBehaviour {
	[SerializeField]
	GameObject glassPrefab;
	[SerializeField]
	Transform container;

	void Start() {
		PlayerData pd = Profile.Instance.GetPlayerData();

		for (int i = 0; i < pd.OwnBlobs.Count; i++) {
			GameObject.Instantiate(glassPrefab, container);
		}
	}
}
