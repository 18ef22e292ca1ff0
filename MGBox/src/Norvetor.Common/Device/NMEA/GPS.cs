namespace Norvetor.Common.Device.NMEA
{
    using Norvetor.Common.Utilities;

    /// <summary>
    /// Stores the Norvetor GPS data.
    /// </summary>
    internal class GPS : AbstractTicketData
    {
        internal GPS()
        {
            // The field array is sized to the GPSStructure member count so each enum value indexes
            // one field.
            data = new string[EnumUtility.GetEnumSize(default(GPSStructure))];
            eventMessage = DataChangeEvents.NewGPSDataAvailable;
        }

        /// <summary>
        /// Returns the current GPS processing mode
        /// </summary>
        /// <returns></returns>
        public override int GetCurrentGPSMode()
        {
            try
            {
                // A missing or non-numeric mode field makes Parse throw, which is reported as -1.
                return int.Parse(GetData(GPSStructure.CurrentMode));
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns a comma seperated list of the GPS processing modes
        /// </summary>
        /// <returns></returns>
        public override string GetGPSModes()
        {
            return GetData(GPSStructure.SupportedModes);
        }
    }
}
