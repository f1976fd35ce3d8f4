using UnityEngine;

public partial class CreateCardsCruel {
	public virtual void Start() {
	}
}
