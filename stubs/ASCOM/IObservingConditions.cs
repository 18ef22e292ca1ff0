// Stand-in for the ASCOM Platform's IObservingConditions: the members that the example host calls.
namespace ASCOM.DeviceInterface
{
    public interface IObservingConditions
    {
        bool Connected { get; set; }

        string Description { get; }

        string DriverInfo { get; }

        double DewPoint { get; }

        double Humidity { get; }

        double Pressure { get; }

        double Temperature { get; }

        string CommandString(string command, bool raw);

        void SetupDialog();

        void Dispose();
    }
}
