using HLSpace;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace WindowsFormsApp1
{
    class HLUdpService
    {
        public const int DiscoveryPort = 8089;

        /// <summary>
        /// 广播查找设备，返回设备的wifi名、IP和版本
        /// </summary>
        public static bool SendBroadcast(ref string ssid, ref string deviceIP, ref string version)
        {
            string broadcastIP = HLConfig.GetSetting("broadcast_ip") ?? "255.255.255.255";
            try
            {
                using (UdpClient client = new UdpClient())
                {
                    client.EnableBroadcast = true;
                    client.Client.ReceiveTimeout = 3000;
                    byte[] request = Encoding.UTF8.GetBytes("{\"cmd\":\"discover\"}");
                    client.Send(request, request.Length, new IPEndPoint(IPAddress.Parse(broadcastIP), DiscoveryPort));
                    IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    JsonElement reply = JsonDocument.Parse(client.Receive(ref remote)).RootElement;
                    ssid = reply.GetStringProperty("ssid");
                    version = reply.GetStringProperty("version");
                    deviceIP = remote.Address.ToString();
                    Console.WriteLine("found device ip=" + deviceIP + ",ssid=" + ssid + ",version=" + version);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("查找设备失败: " + ex.Message);
                return false;
            }
        }
    }
}
