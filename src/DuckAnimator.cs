/*
 * Adds a quack at volume 0.7 to the base animation whenever the inherited idle index equals 1.
 */
using UnityEngine;

public class DuckAnimator : TitleCharAnimator {

	private string quack = Sounds.SndQuack1;

	public override void PlayAnimation(string anim) {
		base.PlayAnimation(anim);

		if(_idleIdx + 1 == 2) {
			// quacks
			ValnoNor.Services.Sound.SFXChannel.Play(quack, 0.7f);
		}
	}
}
