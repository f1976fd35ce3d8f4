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
		// number runs 1..13 and suite 1..4. Suite 2, number 1 gives index 13, and suite 4, number
		// 13 gives 51.
		return new Material[] {faces[set][(suite - 1) * 13 + number - 1], Backs[set]};
	}

	/// <summary>
	/// Both slots of a base in set 0 to 5. kind 0 is a foundation, 1 an empty column or cell, 2 the stock.
	/// </summary>
	public Material[] BaseMaterials(int set, int kind) {
		Material[][] bases = {Bases1, Bases2, Bases3, Bases4, Bases5, Bases6};
		// The same base material fills both slots.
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

	/// <summary>0 to count - 1 in a random order (Fisher-Yates on UnityEngine.Random, so a seed repeats a deal).</summary>
	public static int[] Shuffled(int count) {
		// A count of 0 or 1 comes back unshuffled.
		int[] order = new int[count];
		for (int x = 0; x < count; x++) order[x] = x;
		for (int x = count - 1; x > 0; x--) {
			// The int Range excludes its upper bound, so x + 1 lets r equal x and a card may stay
			// in place.
			int r = Random.Range(0, x + 1);
			int t = order[x];
			order[x] = order[r];
			order[r] = t;
		}
		return order;
	}

	/// <summary>A new game takes the card back from the win scatter, which freed it to physics.</summary>
	public void TakeBack() {
		Rigidbody body = card.GetComponent<Rigidbody>();
		// Kinematic stops physics from moving the card, even with gravity left on.
		body.isKinematic = true;
		body.useGravity = true;
		body.freezeRotation = false;
		body.constraints = RigidbodyConstraints.None;
		// Velocities are cleared so no motion from the scatter carries over if the body is made
		// non-kinematic again.
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
	}
}
