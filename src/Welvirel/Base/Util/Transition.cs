/*
 * Immutable pair of a condition and the next state it leads to.
 */
namespace Welvirel.Base.Util
{
	public class Transition
	{
		public ConditionAbs Condition { get; private set; }

		public State NextState { get; private set; }

		public Transition(ConditionAbs condition, State nextState)
		{
			Condition = condition;
			NextState = nextState;
		}
	}
}
