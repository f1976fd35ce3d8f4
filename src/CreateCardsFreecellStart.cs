using UnityEngine;

public partial class CreateCardsFreecell {
	public virtual void Start() {
	}
}
