/*
 * Buffers serial text across DataReceived callbacks and passes each complete sentence, from '$' to
 * newline, to the shared NMEA processor. Each call appends what the port holds, skips text before
 * the first '$', and cuts at the last newline. The complete sentences are scanned, and the
 * unfinished tail stays buffered for the next call.
 */
namespace Norvetor.Common.Device.Serial
{
    using System;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Text;

    using Norvetor.Common.Device.NMEA;
    using Norvetor.Common.Factories;
    using Norvetor.Common.LoggerUtility;

    /// <summary>
    /// Object to handle received data from the serial device.
    /// </summary>
    internal class SerialDataReceiver
    {
        /// <summary>
        /// Shared processor that takes every complete sentence.
        /// </summary>
        private readonly NMEAProcessor processor = SingletonFactory<NMEAProcessor>.GetInstance();

        /// <summary>
        /// Holds received text until a newline completes it.
        /// </summary>
        private readonly StringBuilder receivedData = new StringBuilder(100);

        /// <summary>
        /// Handle incoming data to the message loop
        /// </summary>
        /// <param name="e"></param>
        internal void ProcessData(object sender, SerialDataReceivedEventArgs e)
        {
            // The event args are never read, so a polling caller can pass null.
            try
            {
                receivedData.Append((sender as SerialPort).ReadExisting());
                string toProcess = receivedData.ToString();
                var firstSentence = toProcess.IndexOf('$');
                // Index 0 needs no trim, and -1 means there is no '$', so nothing is dropped.
                if (firstSentence > 0)
                {
                    toProcess = toProcess.Remove(0, firstSentence);
                }

                var lastSentence = toProcess.LastIndexOf("\n");
                if (lastSentence > -1 && toProcess.Length > lastSentence)
                {
                    // Example: buffer "xx$A\n$B" gives first 2 and last 2, so 4 characters are
                    // removed, leaving "\n$B", and "$A\n" is processed.
                    receivedData.Remove(0, lastSentence + (firstSentence > 0 ? firstSentence : 0));
                    toProcess = toProcess.Substring(0, lastSentence + 1);
                }
                else if (toProcess.Length == lastSentence)
                {
                    receivedData.Clear();
                }
                // Without a newline, nothing is sent and the buffer keeps the text.
                ProcessMessages(toProcess);
            }
            catch (IOException)
            {
                //Do nothing, a disconnect will have been triggered
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, LogCategory.Communication);
            }
        }

        /// <summary>
        /// Determines the messages being sent to the device.
        /// </summary>
        /// <param name="data"></param>
        private void ProcessMessages(string data)
        {
            // A sentence is passed on only after a '$' has been seen; text before the first '$' is
            // never sent.
            int startIndex = -1;
            for (var i = 0; i < data.Length; i++)
            {
                if (data[i].Equals('$'))
                {
                    // A later '$' restarts the sentence, dropping a cut-off one.
                    startIndex = i;
                    continue;
                }
                if (data[i].Equals('\n'))
                {
                    if (startIndex > -1)
                    {
                        // Includes both '$' and '\n': for "$A\n", start 0 and i 2 give length 3.
                        processor.ProcessTicket(data.Substring(startIndex, i - startIndex + 1));
                    }
                }
            }
        }
    }
}
