using UnityEngine;

namespace TelraTia
{
    /// <summary>
    /// Messages are plain ints with an untyped param, so handlers must cast param themselves.
    /// </summary>
    public interface IMessageHandler
    {
        /// Handle messages passed in as ints.
        bool HandleMessage( int msg, object param );
    }
}
