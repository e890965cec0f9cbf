namespace DYMO.LabelAPI.Interfaces
{
    /// <summary>
    /// A platform-specific interface that encapsulates a series of path elements.
    /// </summary>
    public interface IPath
    {
        /// <summary>
        /// Function to get the platform-specific representation for the path.
        /// </summary>
        /// <returns>The native object of the path.</returns>
        object GetNativePath();

        /// <summary>
        /// Function to add a path element to this path.
        /// </summary>
        /// <param name="element"> The element to add. </param>
        /// <param name="resolution"> The resolution of the label. </param>
        void AddElement(IPathElement element, IResolution resolution);
    }
}
