/*
 * Adds an empty virtual OnBeforeEnterState hook that conditions may override.
 */
namespace Welvirel.Base.Util
{
    #region usings

    #endregion

    public partial class ConditionAbs
    {
        protected internal virtual void OnBeforeEnterState()
        {
        }
    }
}
