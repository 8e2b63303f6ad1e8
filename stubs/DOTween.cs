// DOTween (DG.Tweening), replacement: fades and moves that run from the current value to the
// target over the duration in game time, advanced every frame by the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		private class Tween
		{
			public Component target;
			public float duration;
			public float elapsed;
			public Action<float> apply;
		}

		private static readonly List<Tween> tweens = new List<Tween>();

		public static void DOFade(this tk2dTextMesh target, float endValue, float duration)
		{
			float start = target.color.a;
			Start(target, duration, t => target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(start, endValue, t)));
		}

		public static void DOFade(this tk2dSlicedSprite target, float endValue, float duration)
		{
			float start = target.color.a;
			Start(target, duration, t => target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(start, endValue, t)));
		}

		public static void DOMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = target.position;
			Start(target, duration, t => target.position = new Vector3(Mathf.Lerp(start.x, endValue.x, t), Mathf.Lerp(start.y, endValue.y, t), Mathf.Lerp(start.z, endValue.z, t)));
		}

		// a duration of 0 sets the value at once
		private static void Start(Component target, float duration, Action<float> apply)
		{
			if (duration <= 0)
			{
				apply(1);
				return;
			}
			tweens.Add(new Tween { target = target, duration = duration, apply = apply });
		}

		// tweens run in the order they started; one whose target is gone is dropped
		internal static void UpdateTweens(float deltaTime)
		{
			foreach (Tween tween in tweens.ToArray())
			{
				if (tween.target == null)
				{
					tweens.Remove(tween);
					continue;
				}
				tween.elapsed += deltaTime;
				tween.apply(Math.Min(1, tween.elapsed / tween.duration));
				if (tween.elapsed >= tween.duration)
				{
					tweens.Remove(tween);
				}
			}
		}
	}
}
