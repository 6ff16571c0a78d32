/*
 * Finds this machine's local IPv4 address and encodes it as a short letter-and-digit join code.
 */
using System.Net;
using System.Net.Sockets;

namespace Networking
{
public class IPDetector
{
    public static string GetIp()
    {
        try {
            using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, 0);
            // Connecting a datagram socket sends no packet; it only makes the OS pick the local
            // address routed toward the probe host.
            socket.Connect(System.Environment.GetEnvironmentVariable("IP_PROBE_ADDRESS") ?? "8.8.8.8", 65530);
            var endPoint = socket.LocalEndPoint as IPEndPoint;
            return endPoint.Address.ToString();
        } catch {
            return "UNABLE TO FETCH IP PLEASE RELOAD";
        }
    }

    public static string FormatIP(string ip)
    {
        string code = "";
        foreach(string octet in ip.Split(".") )
        {
            int value = int.Parse(octet);
            char tens = (char)(65 + value/10);
            int lastDigit = value%10;
            code += tens;
            code +=  lastDigit;
        }
        return code;
        
    }
}
}
