/*
 * Object with no behaviour beyond what ObjectBase gives it.
 */
using UnityEngine;

public class Knight : ObjectBase {

	public override void Init(ObjectData _objectData)
	{
		base.Init(_objectData);
	}

	protected override void OnClick()
	{
		base.OnClick();
	}
}
