/*
 * Carries the GSA fix type and the time it was read.
 */
namespace Norvetor.Common.Device
{
    using System;

    internal class GPGSADto
    {
        public GPGSADto()
        {
        }

        internal string FixType { get; set; }

        internal DateTime LastUpdateTime { get; set; }
    }
}
