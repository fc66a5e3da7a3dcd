/*
 * Sets the attached camera's aspect to 0.5625, a 9:16 width-to-height ratio, then disables this
 * component.
 */
using System;

[Serializable]
public class aspect : UnityEngine.MonoBehaviour {
	public aspect() { }

	public virtual void Awake() {
		this.GetComponent<UnityEngine.Camera>().aspect = 0.5625f;
		this.enabled = false;
	}

	public virtual void Start() { }

	public virtual void Update() {
		// Runs only if the component is re-enabled after Awake has disabled it.
		this.GetComponent<UnityEngine.Camera>().aspect = 0.5625f;
		this.enabled = false;
	}

	public virtual void Main() { }
}
