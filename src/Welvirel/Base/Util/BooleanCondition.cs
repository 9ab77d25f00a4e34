/*
 * A condition whose truth the caller sets directly through IsTrue.
 */
namespace Welvirel.Base.Util
{
  public class BooleanCondition : ConditionAbs
  {
    public bool IsTrue
    {
      get { return IsConditionValid; }
      set { IsConditionValid = value; }
    }
  }
}
