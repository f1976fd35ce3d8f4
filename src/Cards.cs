using UnityEngine;


[System.Serializable]
public class Cards : MonoBehaviour {
	public Material[] Materials1;
	public Material[] Materials2;
	public Material[] Materials3;
	public Material[] Materials4;
	public Material[] Materials5;
	public Material[] Materials6;
	public Material[] Backs;
	
	public Material[] Bases1;
	public Material[] Bases2;
	public Material[] Bases3;
	public Material[] Bases4;
	public Material[] Bases5;
	public Material[] Bases6;

	/// <summary>
	/// The face and the back of a card in set 0 to 5 (GUISettingss.selectionSet). Each MaterialsN holds
	/// the 52 faces suit by suit, Ace to King.
	/// </summary>
	public Material[] CardMaterials(int set, int number, int suite) {
		Material[][] faces = {Materials1, Materials2, Materials3, Materials4, Materials5, Materials6};
		return new Material[] {faces[set][(suite - 1) * 13 + number - 1], Backs[set]};
	}

	/// <summary>
	/// Both slots of a base in set 0 to 5. kind 0 is a foundation, 1 an empty column or cell, 2 the stock.
	/// </summary>
	public Material[] BaseMaterials(int set, int kind) {
		Material[][] bases = {Bases1, Bases2, Bases3, Bases4, Bases5, Bases6};
		return new Material[] {bases[set][kind], bases[set][kind]};
	}
}

[System.Serializable]
public class CardClass {
	public int number;
	public int suite;
	public int color;
	public GameObject card;
	public Transform trans;
}
