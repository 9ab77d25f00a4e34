/*
 * Stores a condition's truth value and notifies listeners only when it actually changes; it starts
 * false without sending a notification.
 */
namespace Welvirel.Base.Util
{
  public partial class ConditionAbs : ConditionBase
  {
    private bool m_isValid;

    public ConditionAbs()
    {
      IsConditionValid = false;
    }

    public virtual bool IsConditionValid
    {
      get { return m_isValid; }
      protected set {
        if(m_isValid!=value)
        {
          m_isValid = value;
          NotifyConditionStatus(m_isValid);
        }
      }
    }
  }
}
