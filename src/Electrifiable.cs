using UnityEngine;

public class Electrifiable : MonoBehaviour {
	public System.Action<bool> OnSetElectrify;

	protected virtual void Start() {
		GameController.instance.GetRoomSegment(transform.position).electrics.Add(this);
	}

	/// <summary>
	/// Sets the electrified state of the electric
	/// </summary>
	/// <param name="setOn">If set to true it electrifies the electric if false it sets it to not electrified</param>
	public virtual void SetElectrify(bool setOn) {
		if (OnSetElectrify != null) {
			OnSetElectrify(setOn);
		}
	}
}
