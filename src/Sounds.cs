/*
 * Holds a fixed set of string keys, one public static field per key, and every value is exactly
 * its own field's name. Code can therefore refer to a key through a checked field instead of a
 * typed literal. The fields are plain statics, not constants, so they cannot serve where C# needs
 * a compile-time constant, such as a switch case label.
 */
using UnityEngine;

public class Sounds

{
	
		
		/// <summary>
		/// Every entry keeps its value identical to its field name; renaming a field without also
		/// changing its string breaks that match.
		/// </summary>
		public static string RainbowLemon = "RainbowLemon";
		public static string SndCelebrate = "SndCelebrate";
		public static string SndMutter1 = "SndMutter1";
		public static string SndQuack1 = "SndQuack1";
		public static string SndQuack2 = "SndQuack2";
		public static string SndQuack3 = "SndQuack3";
		public static string SndQuack4 = "SndQuack4";
		public static string SndQuack5 = "SndQuack5";
		public static string SndCamera = "SndCamera";
		public static string SndCarouselPlace = "SndCarouselPlace";
		public static string SndCarouselReturn = "SndCarouselReturn";
		/// <summary>
		/// The Snd prefix marks short effect keys such as clicks, buttons and rolls, while the
		/// later groups use other prefixes.
		/// </summary>
		public static string SndClick = "SndClick";
		public static string SndRoll1 = "SndRoll1";
		public static string SndRoll2 = "SndRoll2";
		public static string SndSectionComplete = "SndSectionComplete";
		public static string SndSplat = "SndSplat";
		public static string SndWipe = "SndWipe";
		public static string SndButton1 = "SndButton1";
		public static string SndButton2 = "SndButton2";
		public static string SndButton3 = "SndButton3";
		public static string SndPaperFold = "SndPaperFold";
		public static string SndStick = "SndStick";
		public static string SndStick2 = "SndStick2";
		public static string sarah_game_likethathat = "sarah_game_likethathat";
		public static string sarah_game_makesnowman = "sarah_game_makesnowman";
		public static string sarah_gen_snowcallingduck = "sarah_gen_snowcallingduck";
		public static string sarah_gen_woahxmas = "sarah_gen_woahxmas";
		/// <summary>
		/// The vo_ keys put a section word after the prefix, such as game, gen, help, intro, menu,
		/// star or toy, and then a short label.
		/// </summary>
		public static string vo_dance_in_almost = "vo_dance_in_almost";
		public static string vo_dance_in_keepgoing = "vo_dance_in_keepgoing";
		public static string vo_dream_help_dragthem = "vo_dream_help_dragthem";
		public static string vo_dream_help_move = "vo_dream_help_move";
		public static string vo_game_dragobjects = "vo_game_dragobjects";
		public static string vo_game_handsomefellow = "vo_game_handsomefellow";
		public static string vo_game_howaboutthose = "vo_game_howaboutthose";
		public static string vo_game_makesnowman = "vo_game_makesnowman";
		public static string vo_game_photo = "vo_game_photo";
		public static string vo_game_placeobjects = "vo_game_placeobjects";
		/// <summary>
		/// Variants are separate keys, marked by suffixes such as _v2 or _alt or by a trailing
		/// number, as in the snowball, celebrate and laugh series.
		/// </summary>
		public static string vo_game_placeobjects_v2 = "vo_game_placeobjects_v2";
		public static string vo_game_snowball1 = "vo_game_snowball1";
		public static string vo_game_snowball2 = "vo_game_snowball2";
		public static string vo_game_snowyday = "vo_game_snowyday";
		public static string vo_game_touchscreen = "vo_game_touchscreen";
		public static string vo_gen_excellent = "vo_gen_excellent";
		public static string vo_gen_fantastic = "vo_gen_fantastic";
		public static string vo_gen_freshsnow = "vo_gen_freshsnow";
		public static string vo_gen_goodchoice = "vo_gen_goodchoice";
		public static string vo_gen_goodwork = "vo_gen_goodwork";
		public static string vo_gen_happy = "vo_gen_happy";
		public static string vo_gen_happyxmas = "vo_gen_happyxmas";
		public static string vo_gen_merry = "vo_gen_merry";
		public static string vo_gen_perfect = "vo_gen_perfect";
		public static string vo_gen_snowing = "vo_gen_snowing";
		public static string vo_gen_takeapicture = "vo_gen_takeapicture";
		public static string vo_gen_tapplay = "vo_gen_tapplay";
		public static string vo_gen_taptick1 = "vo_gen_taptick1";
		public static string vo_gen_taptick2 = "vo_gen_taptick2";
		public static string vo_gen_wonderful = "vo_gen_wonderful";
		public static string vo_help_tapcamera = "vo_help_tapcamera";
		public static string vo_help_taptheone_alt = "vo_help_taptheone_alt";
		public static string vo_intro_fantastic = "vo_intro_fantastic";
		public static string vo_intro_makesnowman = "vo_intro_makesnowman";
		public static string vo_menu_letsjoin = "vo_menu_letsjoin";
		public static string vo_menu_sarahduck = "vo_menu_sarahduck";
		public static string vo_menu_whatnow = "vo_menu_whatnow";
		public static string vo_profile_hellothere = "vo_profile_hellothere";
		public static string vo_star_in_tapbutton = "vo_star_in_tapbutton";
		public static string vo_star_in_taptick = "vo_star_in_taptick";
		public static string vo_star_over_fun = "vo_star_over_fun";
		public static string vo_toy_in_alldone = "vo_toy_in_alldone";
		public static string vo_toy_in_notquite = "vo_toy_in_notquite";
		public static string vo_toy_in_notthere = "vo_toy_in_notthere";
		public static string vo_toy_in_tracks = "vo_toy_in_tracks";
		/// <summary>
		/// These keys continue prefixes already used above without being grouped with them;
		/// declaration order has no effect on any value.
		/// </summary>
		public static string sarah_gen_pretty = "sarah_gen_pretty";
		public static string sarah_gen_yes = "sarah_gen_yes";
		public static string vo_gen_celebrate1 = "vo_gen_celebrate1";
		public static string vo_gen_celebrate2 = "vo_gen_celebrate2";
		public static string vo_gen_celebrate3 = "vo_gen_celebrate3";
		public static string vo_gen_celebrate4 = "vo_gen_celebrate4";
		public static string vo_gen_celebrate5 = "vo_gen_celebrate5";
		public static string vo_gen_happy1 = "vo_gen_happy1";
		public static string vo_gen_happy2 = "vo_gen_happy2";
		public static string vo_gen_laugh1 = "vo_gen_laugh1";
		public static string vo_gen_laugh2 = "vo_gen_laugh2";
		public static string vo_gen_laugh3 = "vo_gen_laugh3";
		public static string vo_gen_laugh4 = "vo_gen_laugh4";
		public static string vo_gen_laugh5 = "vo_gen_laugh5";
		public static string vo_gen_well = "vo_gen_well";
		public static string vo_gen_woo_alt = "vo_gen_woo_alt";
		public static string vo_gen_yay_alt = "vo_gen_yay_alt";
		public static string vo_toy_over_phew = "vo_toy_over_phew";
		/// <summary>
		/// The longest keys carry a two-digit number and a spoken-style label; the LINE_04 key
		/// appears twice, told apart only by its _01 and _02 suffixes.
		/// </summary>
		public static string SD_SHALLOTS_LINE_01_HelloHelloHelloSnowman = "SD_SHALLOTS_LINE_01_HelloHelloHelloSnowman";
		public static string SD_SHALLOTS_LINE_02_BuildBuildBuildASnowman = "SD_SHALLOTS_LINE_02_BuildBuildBuildASnowman";
		public static string SD_SHALLOTS_LINE_03_DecorateDecorateDecorateASnowman = "SD_SHALLOTS_LINE_03_DecorateDecorateDecorateASnowman";
		public static string SD_SHALLOTS_LINE_04_ChooseChooseChooseDecorations_01 = "SD_SHALLOTS_LINE_04_ChooseChooseChooseDecorations_01";
		public static string SD_SHALLOTS_LINE_04_ChooseChooseChooseDecorations_02 = "SD_SHALLOTS_LINE_04_ChooseChooseChooseDecorations_02";
		public static string SD_SHALLOTS_LINE_05_ChooseChooseChooseAScarf = "SD_SHALLOTS_LINE_05_ChooseChooseChooseAScarf";
		public static string SD_SHALLOTS_LINE_06_ChooseChooseChooseANose = "SD_SHALLOTS_LINE_06_ChooseChooseChooseANose";
		public static string SD_SHALLOTS_LINE_07_ChooseChooseChooseAHat = "SD_SHALLOTS_LINE_07_ChooseChooseChooseAHat";
		public static string SD_SHALLOTS_LINE_08_ChooseChooseChooseButtons = "SD_SHALLOTS_LINE_08_ChooseChooseChooseButtons";
		public static string SD_SHALLOTS_LINE_09_ChooseChooseChooseArms = "SD_SHALLOTS_LINE_09_ChooseChooseChooseArms";
		public static string SD_SHALLOTS_LINE_10_ChooseChooseChooseGloves = "SD_SHALLOTS_LINE_10_ChooseChooseChooseGloves";
		public static string SD_SHALLOTS_LINE_11_ChooseChooseChooseEyes = "SD_SHALLOTS_LINE_11_ChooseChooseChooseEyes";

}
