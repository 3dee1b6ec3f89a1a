using System;
using DG.Tweening;
using Scaffolding;
using UnityEngine;

/// <summary>
/// A photo frame in the gallery. It pops in and out in turn by its index, ignores presses while it
/// holds no photo, and a press zooms the photo to fill most of the canvas, a second press puts it
/// back.
/// </summary>
public class ScreenshotButton : ScaffoldingUGUIButton
{
	const float STAGGER_TIME = 0.1f;
	const float POP_TIME = 0.3f;
	const float ZOOM_FILL = 0.8f;

	Vector2 _canvasSize;
	bool _full;
	bool _zoomed;
	Vector3 _restPosition;

	public void SetDimensions(Vector2 canvasSize)
	{
		_canvasSize = canvasSize;
	}

	public void SetEmpty()
	{
		_full = false;
	}

	public void SetFull()
	{
		_full = true;
	}

	public void Hide()
	{
		transform.localScale = Vector3.zero;
	}

	public void Hide(int index, Action callback = null)
	{
		Pop(Vector3.zero, index, callback);
	}

	public void Show(int index, Action callback = null)
	{
		Pop(Vector3.one, index, callback);
	}

	void Pop(Vector3 scale, int index, Action callback)
	{
		transform.DOScale(scale, POP_TIME).SetDelay(index * STAGGER_TIME).SetEase(Ease.OutBack).OnComplete(() =>
		{
			if (callback != null) callback();
		});
	}

	public override void ButtonPressed()
	{
		if (!Enabled || !_full) return;

		RectTransform rect = GetComponent<RectTransform>();
		_zoomed = !_zoomed;
		if (_zoomed)
		{
			_restPosition = rect.anchoredPosition3D;
			float zoom = _canvasSize.x * ZOOM_FILL / rect.sizeDelta.x;
			rect.DOAnchorPos3D(Vector3.zero, POP_TIME);
			transform.DOScale(Vector3.one * zoom, POP_TIME);
		}
		else
		{
			rect.DOAnchorPos3D(_restPosition, POP_TIME);
			transform.DOScale(Vector3.one, POP_TIME);
		}

		base.ButtonPressed();
	}
}
