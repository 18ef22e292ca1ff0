/*
 * Kinds of sensor offset a user can change. Each Description holds the prompt text for entering
 * the new value.
 */
using Norvetor.Common.Device;
using Norvetor.Common.Factories;
using System.ComponentModel;

namespace Norvetor.Common.UI
{
    /// <summary>
    /// All supported offset types
    /// </summary>
    internal enum OffsetType
    {
        [Description("Please enter new temperature offset")]
        Temperature,
        [Description("Please enter new pressure offset")]
        Pressure,
        [Description("Please enter new humidity offset")]
        Humidity
    }
}
