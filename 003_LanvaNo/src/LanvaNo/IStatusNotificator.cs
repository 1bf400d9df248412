using System.Collections.Generic;

namespace LanvaNo
{
    /// <summary>
    /// Interface for all objects which are to be notified regarding 
    /// the development of the import process. 
    /// Such objects will be injected (depedency injection) into the 
    /// the import process and will get statuses/results about the import lifecycle.
    /// </summary>
    public interface IStatusNotificator
    {
        /// <summary>
        /// Name of the notificator.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// To update the status you called Notify with a messageInfo collection
        /// where ever you are so the objects where this interface is implemented 
        /// gets notified about the result.
        /// </summary>
        /// <param name="messageInfo">IEnumable of MessageInfo.</param>
        void Notify(IEnumerable<MessageInfo> messageInfo);
    }
}
