/*
 * Static tables of three-float entries, one BR_ and one AM_ array for each of eight vowels,
 * grouped in VOWELS and labelled by VOWEL_NAMES.
 */
using UnityEngine;

public class VowelConstants{
	/// <summary>
	/// VOWELS holds references to these arrays, so writing to an element here shows through VOWELS
	/// too.
	/// </summary>
	public static float[] BR_AH = { 0.6070232f, 0.41108587f, 0.6772162f };
	public static float[] BR_AE = {0.60802215f, 0.42257792f, 0.6950041f };
	public static float[] BR_EE = { 0.59382004f, 0.44404238f, 0.7477727f};
	public static float[] BR_EH = { 0.47261408f, 0.33372408f, 0.7061239f };
	public static float[] BR_EUH = {0.5337898f, 0.36391312f, 0.68175364f };
	public static float[] BR_OH = {0.5028153f, 0.32561523f, 0.6475842f };
	public static float[] BR_OO = {0.4935524f, 0.36162165f, 0.7326915f };
	public static float[] BR_U = {0.5374087f, 0.3887789f, 0.7234324f };

	public static float[] AM_AH = {0.58959514f, 0.4047619f, 0.6865082f  };
	public static float[] AM_AE = {0.64602935f, 0.43996334f, 0.6810269f  };
	public static float[] AM_EE = { 0.6199059f, 0.45148405f, 0.7283106f  };
	public static float[] AM_EH =  {0.42448512f, 0.33124998f, 0.78035706f  };
	public static float[] AM_EUH = {0.53008837f, 0.3586827f, 0.67664695f };
	public static float[] AM_OH = { 0.57824254f, 0.38929576f, 0.6732396f  };
	public static float[] AM_OO = { 0.6748601f, 0.46497294f, 0.6889916f  };
	public static float[] AM_U = { 0.62696624f, 0.42923072f, 0.6846154f  };

	/// <summary>
	/// VOWELS[i][0] is the BR_ array and VOWELS[i][1] the AM_ array. Row i matches VOWEL_NAMES[i],
	/// so both lists must keep the same order and length; for example, VOWELS[2][1] is AM_EE, named
	/// "ee".
	/// </summary>
	public static float[][][] VOWELS = {
		new float[][]	{ BR_AH, AM_AH},
		new float[][]	{ BR_AE, AM_AE},
		new float[][]	{ BR_EE,AM_EE},
		new float[][]	{ BR_EH, AM_EH},
		new float[][]	{ BR_EUH, AM_EUH},
		new float[][]	{ BR_OH, AM_OH},
		new float[][]	{ BR_OO, AM_OO} ,
		new float[][]	{ BR_U, AM_U },
	};
	public static string[] VOWEL_NAMES = {
		"ah",
		"ae",
		"ee",
		"eh",
		"euh",
		"oh",
		"oo",
		"u"
	};

}
