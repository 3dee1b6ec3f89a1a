using DG.Tweening;
using Scaffolding;
using UnityEngine;

/// <summary>
/// A button that stays hidden until Show, then pops in and takes input.
/// </summary>
public class CallToActionButton : ScaffoldingUGUIButton
{
	public override void Setup(AbstractView view)
	{
		base.Setup(view);
		ToggleEnabledInput(false);
		gameObject.SetActive(false);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		transform.localScale = Vector3.zero;
		transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() => ToggleEnabledInput(true));
	}
}
