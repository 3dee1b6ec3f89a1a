/*
 * Fades an image and a text in and out over one second with DOTween, replacing the base
 * transitions. Setup zeroes both alphas so the first show starts invisible. Only the image tween's
 * completion calls OnShowComplete or OnHideComplete; the text tween runs for the same duration.
 */
using UnityEngine;
using Scaffolding;

namespace ValnoNor
{
	using DG.Tweening;
	using UnityEngine.UI;

	public class LoadingOverlay : AbstractView 
	{
		private UnityEngine.UI.Image _image;
		private UnityEngine.UI.Text _text;

		public override void Setup (Scaffolding.ViewManagerBase manager)
		{
			base.Setup (manager);
			_image = transform.Find("Canvas/Image").GetComponent<UnityEngine.UI.Image>();
			_text = transform.Find("Canvas/Text").GetComponent<UnityEngine.UI.Text>();

			Color col = _image.color;
			col.a = 0;
			_image.color = col;

			Color col2 = _text.color;
			col2.a = 0;
			_text.color = col2;
		}

		/// <summary>
		/// The base OnShowStart is not called; completion is signalled only through the image
		/// tween.
		/// </summary>
		public override void OnShowStart (Scaffolding.SObject data)
		{
			_image.DOFade(1, 1).SetEase(Ease.InSine).OnComplete(OnShowComplete);
			_text.DOFade(1, 1).SetEase(Ease.InSine);
		}

		public override void OnShowComplete ()
		{
			base.OnShowComplete ();
		}

		public override void OnHideStart ()
		{
			_image.DOFade(0, 1).SetEase(Ease.InSine).OnComplete(OnHideComplete);
			_text.DOFade(0, 1).SetEase(Ease.InSine);
		}

		public override void OnHideComplete ()
		{
			base.OnHideComplete ();
		}
	}
}
