using UnityEngine;

public partial class CreateCardsCanfield {
	public void Start() {
	}
}
