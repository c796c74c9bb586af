/// <summary>
/// Text ids (TextConfig._TEXT_*) under the names the goal, rules and message windows use.
/// </summary>
public static class Globals
{
	/// <summary>
	/// Each id is a const, so it must equal a constant expression, which holds only while the
	/// matching TextConfig._TEXT_* member is itself const; callers get the number built in at
	/// compile time.
	/// </summary>
	public const int TXT_NO_MORE_MOVES		= TextConfig._TEXT_NO_MORE_MOVES;
	public const int TXT_GOAL_SCORE			= TextConfig._TEXT_GET;
	public const int TXT_GOAL_BLOCK			= TextConfig._TEXT_BREAK;
	/// <summary>
	/// TXT_DOWNFALL takes _TEXT_BRING, while _TEXT_DOWNFALL goes to TXT_GOAL_DOWN, so the two
	/// downfall ids are not interchangeable.
	/// </summary>
	public const int TXT_DOWNFALL			= TextConfig._TEXT_BRING;
	public const int TXT_ESCAPER			= TextConfig._TEXT_ESCAPE;
	public const int TXT_GOAL_DOWN			= TextConfig._TEXT_DOWNFALL;
	public const int TXT_GOAL				= TextConfig._TEXT_GOALS;
	public const int TXT_POINTS				= TextConfig._TEXT_POINTS;
	public const int TXT_ESCAPING			= TextConfig._TEXT_CATCH;
	public const int TXT_GOAL_SCORE_MOVES	= TextConfig._TEXT_RULES_MOVE;
	public const int TXT_GOAL_TIME_LIMIT	= TextConfig._TEXT_RULES_TIME;
	public const int TXT_GOAL_DOWNFALL_LONG	= TextConfig._TEXT_RULES_DOWNFALL;
	public const int TXT_GOAL_ESCAPING_LONG	= TextConfig._TEXT_RULES_ESCAPE;
	public const int TXT_EXCELLENT			= TextConfig._TEXT_EXCELLENT;
	public const int TXT_GREAT				= TextConfig._TEXT_NICELY_DONE;
	public const int TXT_PERFECT			= TextConfig._TEXT_EXCEPTIONAL;
	public const int TXT_HAPPY_MOMENT		= TextConfig._TEXT_MAGIC_MOMENT;
}
