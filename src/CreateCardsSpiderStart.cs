using UnityEngine;

public partial class CreateCardsSpider {
	public virtual void Start() {
	}
}
