/*
 * Starts the mesh fully transparent black, then on each FaderEvent tweens its colour to the
 * event's EndColor over the event's Time seconds.
 */
using UnityEngine;
using DG.Tweening;

public class FaderScript : MonoBehaviour
{
	public MeshRenderer _MeshRenderer;

	private void Start()
	{
		this._MeshRenderer.material.color = new Color(0, 0, 0, 0);
		EventManager.Instance.AddListener<FaderEvent>(this.OnFaderEvent);
	}

	void OnFaderEvent (FaderEvent eve)
	{
		this._MeshRenderer.material.DOColor(eve.EndColor, eve.Time);
	}
}
