// Stand-in for the exceptions of the ASCOM Platform that the driver throws.
using System;

namespace ASCOM
{
    /// <summary>
    /// Derives straight from Exception here, while the ASCOM Platform's exceptions derive from
    /// DriverException and carry an error number.
    /// </summary>
    public class ActionNotImplementedException : Exception
    {
        public ActionNotImplementedException(string message) : base(message) { }
    }

    public class MethodNotImplementedException : Exception
    {
        public MethodNotImplementedException(string method) : base(method + " is not implemented in this driver.") { }
    }

    public class InvalidValueException : Exception
    {
        public InvalidValueException(string message) : base(message) { }

        public InvalidValueException(string propertyOrMethod, string value, string range)
            : base($"{propertyOrMethod} - '{value}' is an invalid value. The valid range is: {range}.") { }
    }

    public class PropertyNotImplementedException : Exception
    {
        public PropertyNotImplementedException(string property, bool accessorSet)
            : base($"Property {property} {(accessorSet ? "write" : "read")} is not implemented in this driver.") { }
    }

    public class NotConnectedException : Exception
    {
        public NotConnectedException(string message) : base(message) { }
    }
}
