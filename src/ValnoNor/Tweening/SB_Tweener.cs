using System;
using DG.Tweening;
using UnityEngine;

namespace ValnoNor.Tweening
{
	/// <summary>
	/// Position tweens for the carousel, run on DOTween and tagged so they can be stopped together.
	/// </summary>
	public static class SB_Tweener
	{
		private const string TWEEN_ID = "SB_Tweener";

		public static void StopAllTweens()
		{
			DOTween.Kill(TWEEN_ID);
		}

		public static void RemoveAllTweensOf(GameObject target)
		{
			DOTween.Kill(target);
		}

		public static void TweenPosition(GameObject target, float time, Vector3 position, Action onComplete)
		{
			Transform t = target.transform;
			Tween tween = DOTween.To(() => t.position, p => t.position = p, position, time).SetTarget(target).SetId(TWEEN_ID);
			if (onComplete != null)
			{
				tween.OnComplete(() => onComplete());
			}
		}
	}
}
