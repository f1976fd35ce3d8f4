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
}

[System.Serializable]
public class CardClass {
	public int number;
	public int suite;
	public int color;
	public GameObject card;
	public Transform trans;
}
