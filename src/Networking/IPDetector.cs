using System.Net;
using System.Net.Sockets;

namespace Networking
{
public class IPDetector
{
    public static string GetIp()
    {
        try {
            // Connecting a UDP socket sends no packet. It only makes the OS pick the outgoing
            // interface, whose address LocalEndPoint then reports.
            using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, 0);
            socket.Connect(System.Environment.GetEnvironmentVariable("IP_PROBE_ADDRESS") ?? "8.8.8.8", 65530);
            var endPoint = socket.LocalEndPoint as IPEndPoint;
            return endPoint.Address.ToString();
        } catch {
            return "UNABLE TO FETCH IP PLEASE RELOAD";
        }
    }

    /// <summary>
    /// Each octet becomes a letter for its tens plus its last digit. For example, 168 gives 'Q'
    /// (65+16) and '8', so "Q8". An octet of 0–9 gives 'A' and the digit. Four octets give 8
    /// characters.
    /// </summary>
    public static string FormatIP(string ip)
    {
        string array = "";
        foreach(string i in ip.Split(".") )
        {
            int ip1 = int.Parse(i);
            char ip2 = (char)(65 + ip1/10);
            int ip3 = ip1%10;
            array += ip2;
            array +=  ip3;
        }
        return array;
        
    }
}
}
