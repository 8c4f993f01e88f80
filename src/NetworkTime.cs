using System;
using Crosstales.OnlineCheck;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Reads UTC time from an NTP server and advances it with the local realtime clock.
/// </summary>
public class NetworkTime 
{
    /// <summary>
    /// Time since the last sync is truncated to whole seconds; before any sync this counts from
    /// DateTime.MinValue.
    /// </summary>
    public static DateTime RealTime => UpdatedTime.AddSeconds((int)(Time.realtimeSinceStartup - SecondsBeforeUpdate));

    public static DateTime UpdatedTime;
    private static float SecondsBeforeUpdate;

    public static bool IsUpdated = false;

    public static event Action<bool> OnUpdate = (bool a) => { };

    public static void UpdateTime2()
    {
            // Unsubscribed inside CheckTime2, so each call yields one time check.
            OnlineCheck.OnOnlineCheckComplete += CheckTime2;
            OnlineCheck.Refresh();
    }

    public static void CheckTime2(bool available, UnityEngine.NetworkReachability networkReachability)
    {
        if (available)
        {
            // On a failed lookup or exchange this returns default(DateTime), and the failure has
            // already been reported.
            DateTime networkTime = GetNetwordTime();
            if (networkTime != default(DateTime))
            {
                UpdatedTime = networkTime;
                SecondsBeforeUpdate = UnityEngine.Time.realtimeSinceStartup;

                OnUpdate(true);
            }
        }else{
            OnUpdate(false);
        }

        OnlineCheck.OnOnlineCheckComplete -= CheckTime2;
    }
    

    private static string[] ntpServers => new string[] { 
        "pool.ntp.org"
    };

    private static int BestServerID { 
        get => PlayerPrefs.GetInt("ServerID");
        // Out-of-range indices wrap to 0; with one server, failures keep retrying it.
        set => PlayerPrefs.SetInt("ServerID", value < ntpServers.Length ? value : 0);
    }
    
    public static DateTime GetNetwordTime()
    {
        Debug.Log (ntpServers[BestServerID]);
        
         //NTP message size - 16 bytes of the digest (RFC 2030)
         byte[] ntpData = new byte[48];
 
         //Setting the Leap Indicator, Version Number and Mode values
         ntpData[0] = 0x1B; //LI = 0 (no warning), VN = 3 (IPv4 only), Mode = 3 (Client Mode)

        System.Collections.Generic.List<System.Net.IPAddress> ips = new System.Collections.Generic.List<System.Net.IPAddress>();

        try {
            ips.AddRange(System.Net.Dns.GetHostEntry(ntpServers[BestServerID]).AddressList);
        } catch {
            OnUpdate.Invoke(false);
            BestServerID++;
            return default;
        }

        // Takes the first DNS address; the socket is IPv4 only, so an IPv6-first result fails to
        // connect.
        System.Net.IPEndPoint ipEndPoint = new System.Net.IPEndPoint(ips[0], 123);
 
        //NTP uses UDP
        System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket (System.Net.Sockets.AddressFamily.InterNetwork,
                                        System.Net.Sockets.SocketType.Dgram, System.Net.Sockets.ProtocolType.Udp);

        // A lost reply ends the wait after three seconds instead of blocking for ever.
        socket.ReceiveTimeout = 3000;

        try {
            socket.Connect (ipEndPoint);
            socket.Send(ntpData);
            socket.Receive(ntpData);
        } catch {
            OnUpdate.Invoke(false);
            BestServerID++;
            return default;
        } finally {
            socket.Close();
        }
 
         //Offset to get to the "Transmit Timestamp" field (time at which the reply 
         //departed the server for the client, in 64-bit timestamp format."
         const byte serverReplyTime = 40 ;
 
         //Get the seconds part
         ulong intPart = BitConverter.ToUInt32 (ntpData, serverReplyTime) ;
 
         //Get the seconds fraction
         ulong fractPart = BitConverter.ToUInt32 (ntpData, serverReplyTime + 4) ;

        //Convert From big-endian to little-endian
        intPart = SwapEndianness (intPart);
        fractPart = SwapEndianness (fractPart);

        // NTP seconds plus fraction of 2^32, in ms; e.g. fraction 0x80000000 adds 500 ms.
        ulong milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);
 
         //**UTC** time
         DateTime networkDateTime = (new DateTime(1900, 1, 1)).AddMilliseconds ((long)milliseconds);

         return networkDateTime;
    }

     /// <summary>
     /// Reverses byte order of the low 32 bits, since NTP fields are big-endian and BitConverter
     /// follows the host order.
     /// </summary>
     static uint SwapEndianness(ulong x){
         return (uint) (((x & 0x000000ff) << 24) +
                        ((x & 0x0000ff00) << 8) +
                        ((x & 0x00ff0000) >> 8) +
                        ((x & 0xff000000) >> 24));
     }
}
