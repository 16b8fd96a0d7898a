/*
 * Holds a set of enums and static read-only settings that other code reads by name. The static
 * constructor assigns every field once, before the class is first used, so readers always see the
 * values set there.
 */
using pelnovel;

internal class Defaults
{
	/// <summary>
	/// Members take implicit values counting up from 0, so Unknown is 0 and is what an unassigned
	/// Kind holds.
	/// </summary>
	public enum Kind
	{
		Unknown,
		Primary,
		Secondary,
		Tertiary,
		Quaternary,
		Quinary,
		Senary
	}

	public enum Phase
	{
		Idle,
		Active,
		Done
	}

	public enum Code
	{
		Code0,
		Code1,
		Code2,
		Code3,
		Code4,
		Code5,
		Code6,
		Code7,
		Code8,
		Code9
	}

	public enum Toggle
	{
		Off,
		On
	}

	public enum Stage
	{
		Stage0,
		Stage1,
		Stage2,
		Stage3,
		Stage4,
		Stage5,
		Stage6
	}

	public enum Category
	{
		Category0,
		Category1,
		Category2,
		Category3,
		Category4,
		Category5,
		Category6,
		Category7,
		Category8,
		Category9,
		Category10
	}

	public enum Priority
	{
		Low,
		Medium,
		High
	}

	public enum Option
	{
		OptionA,
		OptionB,
		OptionC,
		OptionD
	}

	/// <summary>
	/// Only the static constructor below can assign these read-only fields.
	/// </summary>
	public static readonly int StartValue;

	public static readonly int MaxPositions;

	public static readonly int TimeoutMs;

	public static readonly int AttemptLimit;

	public static readonly int BaseIndex;

	public static readonly int FirstIndex;

	public static readonly int SecondIndex;

	public static readonly int ThirdIndex;

	public static readonly double DefaultRatio;

	public static readonly int FourthIndex;

	public static readonly int CcpdRowCount;

	public static readonly int CcppRowCount;

	public static readonly int CcpsRowCount;

	/// <summary>
	/// Does nothing, since every field here is static.
	/// </summary>
	public Defaults()
	{
	}

	static Defaults()
	{
		StartValue = 2;
		MaxPositions = 50;
		TimeoutMs = 120;
		AttemptLimit = 2;
		// BaseIndex through FourthIndex run from 0 to 4, one apart.
		BaseIndex = 0;
		FirstIndex = 1;
		SecondIndex = 2;
		ThirdIndex = 3;
		// DefaultRatio takes its value from Constants.DEF in pelnovel.
		DefaultRatio = Constants.DEF;
		FourthIndex = 4;
		// The dialog holds three rows each of ccpd, ccpp and ccps attributes.
		CcpdRowCount = 3;
		CcppRowCount = 3;
		CcpsRowCount = 3;
	}
}
