namespace Welvirel.Base.Util
{
    #region usings

    #endregion

    /// <summary>
    /// Base for conditions; derived classes either set IsConditionValid or override its getter.
    /// </summary>
    public class ConditionAbs
    {
        public virtual bool IsConditionValid { get; protected set; }

        protected internal virtual void OnBeforeEnterState()
        {
        }
    }
}
