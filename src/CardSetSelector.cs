/*
 * Turns a preview on a turntable and shows the card model and table of the selected set. Each
 * frame it compares the selected set and table flag with the last frame's values and toggles
 * objects only when they change. Shadows follow fasterRender every frame.
 */
using UnityEngine;

[System.Serializable]
public class CardSetSelector : MonoBehaviour {
	public int rotSpeed;
	public GameObject[] cards;
	public GameObject[] tables;
	/// <summary>
	/// -1 matches no set, so the first Update always activates one.
	/// </summary>
	int prevSet = -1;
	bool prevShow;
	public Light sceneLight;
	
	public void Start () {
		if (GUISettingss.fasterRender)
			sceneLight.shadows = UnityEngine.LightShadows.None;
		prevShow = GUISettingss.showTable;
	}
	
	public void Update () {
		if (GUISettingss.fasterRender)
			sceneLight.shadows = UnityEngine.LightShadows.None;
		else
			sceneLight.shadows = UnityEngine.LightShadows.Soft;
		
		if (!GUISettingss.camlocked)
			transform.Rotate (0, Time.deltaTime * rotSpeed, 0);
		
		if (GUISettingss.selectionSet != prevSet) {
			// cards must be at least as long as tables, and selectionSet must index both.
			for (int i = 0; i < tables.Length; i++) {
				cards[i].SetActive(false);
				tables[i].SetActive(false);
			}
			
			cards[GUISettingss.selectionSet].SetActive(true);
			if (GUISettingss.showTable) tables[GUISettingss.selectionSet].SetActive(true);
		}
		prevSet = GUISettingss.selectionSet;
		
		if (GUISettingss.showTable != prevShow) {
			for (int i = 0; i < tables.Length; i++) {
				tables[i].SetActive(false);
			}
			if (GUISettingss.showTable) tables[GUISettingss.selectionSet].SetActive(true);
		}
		prevShow = GUISettingss.showTable;
	}
}
