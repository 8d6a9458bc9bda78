using UnityEngine;

/// <summary>
/// Script to resize the backing of a 2dtk2dTextMesh
/// </summary>
public class tk2dTextBackground : MonoBehaviour {

	// sprite to use for background
	[SerializeField] tk2dSprite _background;

	// mesh containt text to index
	[SerializeField] tk2dTextMesh _mesh;

	// configurable multiplier for background size, 32 * 3
	[SerializeField] float _sizeConstant = 96;

	public void Init(tk2dTextMesh text)
	{
		_mesh = text;
	}

	void Update()
	{
	}

	/// <summary>
	/// Nothing calls this per frame, so call it after the text changes. The background is centred
	/// on the text's estimated bounds but keeps its own depth.
	/// </summary>
	public void ResizeBackground()
	{
		if (_mesh == null || _background == null)
		{
			Debug.LogWarning("no mesh attached to " + this.name);
			return;
		}

		var textSize = _mesh.GetEstimatedMeshBoundsForString(_mesh.text);

		var center = _mesh.transform.localPosition + textSize.center;

		center.z = this._background.transform.localPosition.z;

		this._background.transform.localPosition = center;

		// Half the bounds, times the text scale, times _sizeConstant. E.g. width 2 at scale 1
		// gives (1 + 0.003) * 96 ≈ 96.3.
		this._background.scale = new Vector3(
							Mathf.Abs(textSize.size.x/2) * _mesh.scale.x + .003f,
							Mathf.Abs(textSize.size.y/2) * _mesh.scale.y,
							Mathf.Abs(textSize.size.z/2) * _mesh.scale.z
			) * _sizeConstant;
	}
}
