namespace DYMO.LabelAPI.Interfaces
{
    //Similarly, WPF has a Tag property that we need to implement in this interface for easier script control
    public interface ITaggedItem
    {
        /// <summary>
        /// Free slot for caller data, meant for script control.
        /// </summary>
        object Tag { get; set; }
    }
}
