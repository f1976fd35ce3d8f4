using UnityEngine;

[System.Serializable]
public class GameController : MonoBehaviour {
	// Set while a card animation runs; moves, undo and saves wait for it.
	[System.NonSerialized]
	public static bool animating = false;
	// One CreateCards object a variant, in the order of GUISettingss.GameLevel.
	public GameObject[] games;

	public void Start () {
		// The chosen variant's object persists across scene loads once made; another variant's object
		// is removed with the cards and bases under it.
		for (int i = 0; i < games.Length; i++) {
			GameObject live = GameObject.Find(games[i].name + "(Clone)");
			if (i != GUISettingss.selectionLevel && live) Destroy(live);
			if (i == GUISettingss.selectionLevel && !live) Instantiate(games[i]);
		}
	}
}
