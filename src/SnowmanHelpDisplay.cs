/*
 * Supplies the snowman game's four help steps on top of the animated help behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class SnowmanHelpDisplay : AnimatedHelpDisplay {

	private FingerAnimationEvents _animEvents;

	public override void Setup() {
		base.Setup();

		// These entries pair by index with _sprites below; base Setup runs first.
		_voiceOver = new List<string> {
			Sounds.vo_game_touchscreen,
			Sounds.vo_game_placeobjects_v2,
			Sounds.vo_help_taptheone_alt,
			Sounds.vo_gen_taptick2
		};

		_sprites = new List<string> { 
			"snowball_roll_help", 
			"decoration_help_B",
			"scarf_help_B",
			"hat_help_B"
		};
	}
}
