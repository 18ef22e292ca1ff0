using System;

namespace ASCOM.MGBox
{
    /// <summary>
    /// The name under which the local server serves a driver class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ServedClassNameAttribute : Attribute
    {
        /// <summary>
        /// ObservingConditions reads this name in its constructor and returns it as Description.
        /// </summary>
        public ServedClassNameAttribute(string servedClassName)
        {
            DisplayName = servedClassName;
        }

        public string DisplayName { get; private set; }
    }

    /// <summary>
    /// The local server's base of the objects it serves.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ReferenceCountedObjectBase
    {
    }

    /// <summary>
    /// The connection state of a driver instance.
    /// </summary>
    internal enum ConnectionState
    {
        NotConnected,
        /// <summary>
        /// Set while SharedResources.Connect runs and until IsConnected first sees the link up.
        /// Connected = true is ignored in this state.
        /// </summary>
        TryingToConnect,
        Connected
    }
}
