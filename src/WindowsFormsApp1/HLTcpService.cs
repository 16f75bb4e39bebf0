using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

namespace WindowsFormsApp1
{
    class HLTcpService
    {
        public const int ControlPort = 8081;
        public static List<string> downloadingList = new List<string>();
        private static TcpClient _client;
        private static StreamWriter _writer;

        /// <summary>
        /// 登录设备，成功后在后台接收设备消息
        /// </summary>
        public static bool LoginSrv(string ip, string ssid)
        {
            try
            {
                TcpClient client = new TcpClient(ip, ControlPort);
                StreamReader reader = new StreamReader(client.GetStream());
                StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
                writer.WriteLine(JsonSerializer.Serialize(new { cmd = "login", ssid = ssid }));
                string reply = reader.ReadLine();
                if (reply == null || JsonDocument.Parse(reply).RootElement.GetStringProperty("result") != "ok")
                {
                    Console.WriteLine("登录失败: " + reply);
                    client.Close();
                    return false;
                }
                _client = client;
                _writer = writer;
                new Thread(() => ReceiveLoop(client, reader)) { IsBackground = true }.Start();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("登录异常: " + ex.Message);
                return false;
            }
        }

        private static void ReceiveLoop(TcpClient client, StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // 设备有新照片
                    if (JsonDocument.Parse(line).RootElement.GetStringProperty("cmd") == "new_photos")
                    {
                        HLHttpService.FetchMediaListAsync().Wait();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("连接中断: " + ex.Message);
            }
            if (_client == client)
            {
                _client = null;
            }
            client.Close();
            Console.WriteLine("设备已断开");
        }

        public static bool IsConnected()
        {
            return _client != null;
        }

        /// <summary>
        /// 通知设备下线并断开
        /// </summary>
        public static void DeviceOffline()
        {
            TcpClient client = _client;
            if (client == null)
            {
                return;
            }
            _client = null;
            try
            {
                _writer.WriteLine("{\"cmd\":\"logout\"}");
            }
            catch (IOException ex)
            {
                Console.WriteLine("下线异常: " + ex.Message);
            }
            client.Close();
        }
    }
}
