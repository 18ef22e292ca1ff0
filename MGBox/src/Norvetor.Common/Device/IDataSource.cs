/*
 * A read-only view of the latest device values. Event arguments carry the implementing instance,
 * so handlers pull values through these methods. Numeric readings are doubles, and GPS fields stay
 * strings.
 */
using Norvetor.Common.Device.NMEA;
using System;
using System.Collections.Generic;

namespace Norvetor.Common.Device
{
    /// <summary>
    /// Defines a classes that are able 
    /// to deliver spefific data. 
    /// </summary>
    internal interface IDataSource
    {
        /// <summary>
        /// AscomConnector maps not-available altitudes to "N/A", so the result is not always
        /// numeric.
        /// </summary>
        string GetAntennaAltitude();
        string GetAntennaAltitudeUnits();
        int GetCurrentGPSMode();
        double GetDewpoint();
        string GetEWIndicator();
        string GetFirmwareVersion();
        string GetFixType();
        string GetGPSModes();
        double GetHumidity();
        double GetHumidityOffset();
        DateTime GetLastUpdateTime();
        string GetLatitude();
        string GetLongitude();
        string GetNSIndicator();
        double GetPressure();
        double GetPressureOffset();
        /// <summary>
        /// May return null, as AscomConnector does.
        /// </summary>
        List<GSVSatellite> GetSatelliteDetails();
        string GetSatellitesUsed();
        bool GetSendGPSToMount();
        bool GetSendMeteoToMount();
        double GetTemperature();
        double GetTemperatureOffset();
        string GetUTCTime();
    }
}
