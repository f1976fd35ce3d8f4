using UnityEngine;

public partial class CreateCardsTripeak {
	public virtual void Start() {
	}
}
