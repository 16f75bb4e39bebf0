using HLSpace;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace WindowsFormsApp1
{
    public static class JsonElementExtensions
    {
        public static string GetStringProperty(this JsonElement element, string propertyName)
        {
            if (element.TryGetProperty(propertyName, out JsonElement value) &&
                value.ValueKind == JsonValueKind.String)
            {
                return value.GetString();
            }
            return "";
        }
    }

    class HLHttpService
    {
        public static string _serverIP;
        /// <summary>
        /// 获取设备拍照记录
        /// </summary>
        /// <returns></returns>
        public static async Task FetchMediaListAsync()
        {
            try
            {
                // 创建HTTP客户端
                HttpClient client = new HttpClient();

                // 构建请求数据（与Web版本保持一致）
                var requestBody = new
                {
                    body = new
                    {
                        count = 0,
                        mediaType = "pc_snap",
                        start = 0
                    }
                };

                // 将请求对象序列化为JSON字符串
                string jsonPayload = JsonSerializer.Serialize(requestBody);
                var content = new StringContent(jsonPayload, Encoding.UTF8, "application/json");

                // 定义URL
                string url = "http://"+_serverIP+":8080/app/camera/media/list";
                Console.WriteLine("====request url======="+ url);
                Console.WriteLine("====request data=======" + jsonPayload);

                // 发送POST请求
                HttpResponseMessage response = await client.PostAsync(url, content);

                // 读取响应内容
                if (response.IsSuccessStatusCode)
                {
                    string result = await response.Content.ReadAsStringAsync();
                    Console.WriteLine("返回数据: " + result);
                    // 解析完整响应
                    if (!string.IsNullOrEmpty(result))
                    {
                        JsonDocument document = JsonDocument.Parse(result);
                        JsonElement root = document.RootElement;

                        // 检查响应结构是否正确
                        if (root.TryGetProperty("data", out JsonElement dataElement) &&
                            dataElement.ValueKind == JsonValueKind.Object &&
                            dataElement.TryGetProperty("pathList", out JsonElement pathListElement) &&
                            pathListElement.ValueKind == JsonValueKind.Array)
                        {
                            // 遍历pathList，获取每个照片的rawPath
                            int i = 0;
                            foreach (JsonElement pathItem in pathListElement.EnumerateArray())
                            {
                                string rawPath = pathItem.GetStringProperty("rawPath");
                                string imgPath = pathItem.GetStringProperty("imgPath");
                                Console.WriteLine("rawPath======: " + rawPath);
                                Console.WriteLine("imgPath======: " + imgPath);
                                
                                // 获取最后一个元素
                                bool isLast = (i == pathListElement.GetArrayLength() - 1);
                                //我们是raw+jpeg组合
                                if (rawPath  != "") {
                                    await DownloadImageAsync(rawPath, true, true);
                                }
                                //只有jpeg的情况
                                if (imgPath != "" && rawPath == "")
                                {
                                    await DownloadImageAsync(imgPath, rawPath == "", isLast);
                                }
                                i++;
                            }
                        }
                        else
                        {
                            Console.WriteLine("响应格式不符合预期");
                        }
                    }
                    else
                    {
                        Console.WriteLine("响应数据为空");
                    }
                }
                else
                {
                    Console.WriteLine($"请求失败，状态码: {response.StatusCode}");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"请求异常: {ex.Message}");
            }
        }

        // 下载图片的方法
        /// <param name="autoSelect">自动选择，每组第二个图片比如raw+jpeg的jpeg;JPG；jpg</param>
        public static async Task DownloadImageAsync(string url, Boolean importC1 = false, Boolean autoSelect = false)
        {
            Console.WriteLine("[开始下载] url=" + url);
            try
            {
                HLTcpService.downloadingList.Add(url);
                // 创建HTTP客户端
                HttpClient client = new HttpClient();

                // 发送GET请求获取文件流
                var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);

                if (response.IsSuccessStatusCode)
                {
                    // 获取文件名（优先从URL中提取）
                    string[] urlParts = url.Split('/');
                    string fileName = Path.GetFileName(urlParts[urlParts.Length - 1]);

            
                    // 定义保存路径
                    string sessionBasePath = HLXmlParser.GetSessionPath();
                    string captureFolderPath = Path.Combine(sessionBasePath, "Capture");
                    string savePath = Path.Combine(captureFolderPath, fileName);
                    string captureFolderFullPath = Path.GetFullPath(captureFolderPath).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
                    if (string.IsNullOrEmpty(fileName) ||
                        !Path.GetFullPath(savePath).StartsWith(captureFolderFullPath, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new IOException("Invalid file name: " + fileName);
                    }
                    if (!Directory.Exists(captureFolderPath))
                    {
                        Directory.CreateDirectory(captureFolderPath); // 创建完整的路径
                    }
                    // 将响应内容写入文件
                    using (var fileStream = new FileStream(savePath, FileMode.Create, FileAccess.Write))
                    {
                        var contentStream = await response.Content.ReadAsStreamAsync();
                        contentStream.CopyTo(fileStream);
                    }
                        Console.WriteLine($"图片已保存到: " + savePath);
                    // 去掉抓拍历史记录
                    string unfinishPath = HLSpace.HLConfig.GetAppLocalPath() + "/EvraTro/unfinish" + "/" + fileName;
                    if (File.Exists(unfinishPath))
                    {
                        File.Delete(unfinishPath);
                        Console.WriteLine("成功移除记录文件，path=" + unfinishPath);
                    }

                    if (importC1)
                    {
                        //打开图片在C1
                        Console.WriteLine("图片导入到C1");
                        ImportImage2C1(savePath,autoSelect);
                    }
                }
                else
                {
                    Console.WriteLine($"下载失败，状态码: {response.StatusCode}");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"下载失败: {ex.Message}");
                HLMsgBox.ShowMsg(HLLanguage.tr("lang_notify_from_plugin"), HLLanguage.tr("lang_net_weak"));
            }
            finally
            {
                Console.WriteLine("====结束下载====");
            }
            HLTcpService.downloadingList.Remove(url);//避免这些url重试下载
        }
        //导入到Captureone
        private static async void ImportImage2C1(string filePath, Boolean autoSelect)
        {
            Console.WriteLine(string.Format("导入图片到C1: {0}, 自动选择: {1}", filePath, autoSelect));

            // 添加异步延时
            await Task.Delay(1000); // 1000 毫秒 = 1 秒


            // 选中图片
            if (autoSelect)
            {
                // 通过进程名称获取进程对象
                Process[] processByName = Process.GetProcessesByName("CaptureOne");
                if (processByName.Length > 0)
                {
                    Process captureOneProcess = processByName[0];

                    Console.WriteLine(string.Format("processid={0}", captureOneProcess.Id));
                    // 模拟按下 X 键
                    HLVirtualKey.SendKeyToProcess(captureOneProcess, 'x');
                }
                else
                {

                    Console.WriteLine("can not find process by name");
                }
            }
        }
    }
}
