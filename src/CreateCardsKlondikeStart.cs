using UnityEngine;

public partial class CreateCardsKlondike {
	public virtual void Start() {
	}
}
