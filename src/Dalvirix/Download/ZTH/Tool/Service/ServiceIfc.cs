namespace Dalvirix.Download.ZTH.Tool.Service
{
    /// <summary>
    /// Common part of every service held by the <see cref="ServiceLocator"/>.
    /// </summary>
    public interface ServiceIfc
    {
        /// <summary>
        /// Called once by ServiceLocator.Setup, after every service has been assigned, so that the
        /// service can take the references to the other services it needs.
        /// </summary>
        void OnSetup(ServiceLocator locator);
    }
}
