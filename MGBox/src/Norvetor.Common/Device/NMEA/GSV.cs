/*
 * Assembles the satellite list from a series of GSV sentences. A sentence numbered 1 clears the
 * list, and each sentence appends up to four satellites. The change event fires only after the
 * last sentence of the series, and only when at least one satellite is held. The list is guarded
 * by lockObject, so GetSatelliteDetails, which hands out a copy, never reads it mid-update.
 */
using System.Collections.Generic;

namespace Norvetor.Common.Device.NMEA
{
    internal class GSV : AbstractTicketData
    {
        private List<GSVSatellite> satelliteList;
        private readonly object lockObject;
        private int messageNumber = -1;
        private int MAX_SATELLITES_PER_MESSAGE = 4;

        internal GSV()
        {
            data = new string[Utilities.EnumUtility.GetEnumSize(default(GSVStructure))];
            eventMessage = DataChangeEvents.NewGPGSVDataAvailable;
            satelliteList = new List<GSVSatellite>(32);
            lockObject = new object();
        }

        internal override void ProcessData(string data)
        {
            // Unlike the base class, no event is raised for each sentence; ExtractSatellites
            // decides when to announce.
            this.data = data.Split(Separator);
            lastUpdate = System.DateTime.Now;
            ExtractSatellites();
        }

        private void ExtractSatellites()
        {
            var numberOfMessages = GetData(GSVStructure.NumberOfMessages);
            if (!string.IsNullOrWhiteSpace(numberOfMessages))
            {
                var numberOfMessageInt = int.Parse(numberOfMessages);

                if (numberOfMessageInt > 0)
                {
                    this.messageNumber = int.Parse(GetData(GSVStructure.MessageNumber));

                    lock (lockObject)
                    {
                        if (this.messageNumber == 1)
                        {
                            satelliteList.Clear();
                        }

                        var index = (int)GSVStructure.PRNNumber1;

                        // Each pass consumes four fields: the constructor arguments are evaluated
                        // left to right and advance i, and the loop's i++ moves to the next group.
                        // With PRNNumber1 at index k, the satellites read fields k to k+3, then
                        // k+4 to k+7, and so on, for at most four satellites.
                        for (var i = index; i < MAX_SATELLITES_PER_MESSAGE * 4 + index; i++)
                        {
                            // Stops once fewer than two fields remain from i, as happens when the
                            // last message of a series carries fewer than four satellites.
                            if (this.data.Length < i + 2)
                            {
                                break;
                            }
                            satelliteList.Add(new GSVSatellite(this.data[i], this.data[(i += 1)], this.data[(i += 1)], this.data[(i += 1)]));
                        }
                    }

                    if (this.messageNumber == numberOfMessageInt && this.satelliteList.Count > 0)
                    {
                        CreateEvent();
                    }
                }
            }
        }

        public override List<GSVSatellite> GetSatelliteDetails()
        {
            lock (lockObject)
            {
                return new List<GSVSatellite>(satelliteList);
            }
        }
    }

    internal class GSVSatellite
    {
        public string Azimuth { get; set; }

        public string Elevation { get; set; }

        public string ID { get; set; }

        public string SNR { get; set; }

        public GSVSatellite(string number, string elevation, string azimuth, string snr)
        {
            this.ID = number;
            this.Elevation = elevation;
            this.Azimuth = azimuth;
            this.SNR = snr;
        }
    }
}
