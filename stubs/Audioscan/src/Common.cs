// Stand-in for the Audioscan SDK's common types, which no registry serves: the equipment record and the frequency/level points of a curve.
using System.Collections.Generic;
using System.Net;

namespace Audioscan.Common
{
    public interface IEquipment
    {
        Model model { get; }
        string serial { get; }
        IPAddress ipaddress { get; }
        Service service { get; }
    }

    public class Equipment : IEquipment
    {
        public Model model { get; set; }
        public string serial { get; set; }
        public IPAddress ipaddress { get; set; }
        public Service service { get; set; }
    }

    public class Model
    {
        public string label { get; set; }
    }

    /// <summary>The equipment's measurement service: its port and whether it is enabled.</summary>
    public class Service
    {
        public int port { get; set; }
        public bool enabled { get; set; }
    }

    public class Frequency
    {
        public Frequency(double hz)
        {
            this.hz = hz;
        }

        public double hz { get; }
    }

    public interface IPoint
    {
        Frequency frequency { get; }
        double dB { get; }
    }

    public class Point : IPoint
    {
        public Point(Frequency frequency, double dB)
        {
            this.frequency = frequency;
            this.dB = dB;
        }

        public Frequency frequency { get; }
        public double dB { get; }
    }

    public interface ICurve
    {
        List<IPoint> points { get; }
    }
}

namespace Audioscan.Exceptions
{
    public enum ErrorEnum
    {
        MEASUREMENT_MAX_OUTPUT_EXCEEDED,
        MIC,
        MIC_NOT_FOUND,
        MIC_BLOCKED,
        LEARNING_ERROR,
        NO_CLIENT_DATA,
        ALREADY_INITIALISED,
        OUT_OF_RANGE
    }

    /// <summary>An error the equipment reports for a command.</summary>
    public class ApplicationException : System.Exception
    {
        public ApplicationException(ErrorEnum error, string command, string method, string message)
            : base(message)
        {
            Error = error;
            Command = command;
            Method = method;
        }

        public ErrorEnum Error { get; }
        public string Command { get; }
        public string Method { get; }
    }

    /// <summary>An error of the equipment's server.</summary>
    public class ServerException : System.Exception
    {
        public ServerException(string error, string command, string method, string message)
            : base(message)
        {
            Error = error;
            Command = command;
            Method = method;
        }

        public string Error { get; }
        public string Command { get; }
        public string Method { get; }
    }

    /// <summary>An error the SDK cannot place.</summary>
    public class UnknownException : ServerException
    {
        public UnknownException(string error, string command, string method, string message)
            : base(error, command, method, message)
        {
        }
    }
}
