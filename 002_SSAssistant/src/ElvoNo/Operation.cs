/*
 * Sends JSON operation requests to a local HTTP service and returns each reply as a RetData.
 * Before a post, HttpPost runs discovery unless an earlier /hi probe has succeeded. Discovery
 * tries the URL saved in the user profile file first, then each entry of Urls in order. The first
 * endpoint that answers is saved to disk, stored in _url and marks discovery done, so later posts
 * go straight to _url + "/json". The public operations build a payload, post it, and on failure
 * log through Error and return a default value.
 */
using NLog;
using System;
using System.Dynamic;
using System.IO;
using System.Net.Http;
using System.Text;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Windows.Forms;
using SSAssistant.Managers;

namespace SSAssistant.ElvoNo
{
    public class Operation
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Stays empty until a probe succeeds; a failed discovery throws before any post can use
        /// it.
        /// </summary>
        private static string _url = "";

        /// <summary>
        /// Candidate base URLs, probed in list order only after the saved URL has failed or is
        /// absent.
        /// </summary>
        private static List<string> Urls = new List<string>
        {
            "https://ss.signserver.example:53742",
            "http://localhost:53740"
        };

        /// <summary>
        /// Holds one URL, the last that answered /hi; each successful probe overwrites it, and it
        /// is read back trimmed.
        /// </summary>
        private static readonly string URL_STORAGE_FILE = Path.Combine(Program.userProfileAppDir, "atsiURL.txt");

        /// <summary>
        /// Set once a /hi probe has answered; until then every post runs discovery again.
        /// </summary>
        private static bool ElvoNoCalled = false;

        /// <summary>
        /// Reply shape for Json.NET; fields the reply omits keep the constructor defaults, so
        /// success stays true unless the reply sets it.
        /// </summary>
        public class RetData
        {
            public bool success { get; set; }
            public string error { get; set; }
            public string messageId { get; set; }
            public string message { get; set; }

            public RetData()
            {
                success = true;
                error = string.Empty;
                messageId = string.Empty;
                message = null;
            }
        }

        public class Name
        {
            public const string GET_VERSION = "get_version";
            public const string IS_DYNAMIC_PORT = "isDynamicPort"; // 追加 v1.0.0.0 ElvoNo 詢問動態連接埠
        }

        /// <summary>
        /// Builds an ExpandoObject with a single member, so GET_VERSION serializes to
        /// {"operation":"get_version"}.
        /// </summary>
        private static dynamic getPayload(string operation)
        {
            dynamic payload = new ExpandoObject();
            payload.operation = operation;
            return payload;
        }

        /// <summary>
        /// Exceptions from discovery, the network, a non-success status or parsing are caught and
        /// returned as a RetData with success false and the exception message.
        /// </summary>
        private static RetData HttpPost(string payload)
        {
            try
            {
                if (!ElvoNoCalled)
                {
                    try
                    {
                        string msg = CallElvoNo();
                        logger.Info($"伺服器({_url})回應：{msg}");
                    }
                    catch (Exception e)
                    {
                        logger.Warn("與簽章元件溝通失敗：" + e.Message);
                        logger.Error(e);
                        // The outer catch below receives this rethrow and turns it into a failed
                        // result.
                        throw e;
                    }
                }

                StringContent content = new StringContent(payload, Encoding.UTF8, "application/json");
                // .Result blocks the calling thread until the reply arrives.
                var responses = HttpClientManager.Client.PostAsync(_url + "/json", content).Result;
                responses.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<RetData>(responses.Content.ReadAsStringAsync().Result);
            }
            catch (Exception ex)
            {
                return new RetData()
                {
                    success = false,
                    error = ex.Message
                };
            }
        }

        /// <summary>
        /// The argument is dynamic, so the overload is chosen at runtime: an ExpandoObject binds
        /// here, and the serialized string binds to the string overload.
        /// </summary>
        private static RetData HttpPost(dynamic payload)
        {
            return HttpPost(JsonConvert.SerializeObject(payload));
        }

        /// <summary>
        /// Writes the same text to the NLog log and to the form's log.
        /// </summary>
        public static void Error(string operation, string message)
        {
            var errorMsg = $"Call ElvoNo [{operation}] failed: {message}";
            logger.Error(errorMsg);
            FormLogManager.AddLog(errorMsg);
        }

        /// <summary>
        /// 取得簽章元件版本資訊。
        /// </summary>
        /// <returns></returns>
        public static string GetVersion()
        {
            string result = "";
            string operation = Name.GET_VERSION;
            dynamic payload = getPayload(operation);

            RetData response = HttpPost(payload);

            if (response.success)
            {
                result = response.message;
            }
            else
            {
                Error(operation, response.error);
            }
            return result;
        }

        /// <summary>
        /// 簽章元件是否為動態連接埠部屬環境。
        /// </summary>
        /// <returns></returns>
        public static bool IsDynamicPort()
        {
            bool result = false;
            string operation = Name.IS_DYNAMIC_PORT;
            dynamic payload = getPayload(operation);

            RetData response = HttpPost(payload);

            if (response.success)
            {
                // TryParse accepts "true" or "false" in any letter case; any other text, including
                // null, leaves result false.
                bool.TryParse(response.message, out result);
            }
            else
            {
                Error(operation, response.error);
            }
            return result;
        }

        /// <summary>
        /// The saved URL goes first so a previously working endpoint wins over the built-in list.
        /// If it fails, the list is tried, and the list may include the same URL again. When every
        /// candidate fails, the exception is thrown to HttpPost.
        /// </summary>
        private static string CallElvoNo()
        {
            using (HttpClient client = new HttpClient())
            {
                // 先嘗試儲存的 URL
                string savedUrl = GetSavedUrl();
                if (!string.IsNullOrEmpty(savedUrl))
                {
                    logger.Info("使用儲存的 URL: " + savedUrl);
                    try
                    {
                        return TestConnection(client, savedUrl);
                    }
                    catch (Exception ex)
                    {
                        logger.Warn("無法連線到儲存的 URL (" + savedUrl + "): " + ex.Message);
                        logger.Error(ex);
                    }
                }

                // 依序嘗試每個 URL
                foreach (var url in Urls)
                {
                    try
                    {
                        logger.Info("嘗試呼叫 URL: " + url);
                        return TestConnection(client, url);
                    }
                    catch (Exception ex)
                    {
                        logger.Warn("無法連線到 " + url + ": " + ex.Message);
                        logger.Error(ex);
                        // 繼續嘗試下一個 URL
                    }
                }

                // 所有嘗試都失敗
                throw new Exception("無法連線到任何 ElvoNo URL");
            }
        }

        private static void SaveSuccessfulUrl(string url)
        {
            File.WriteAllText(URL_STORAGE_FILE, url);
        }

        private static string GetSavedUrl()
        {
            string url = "";
            if (File.Exists(URL_STORAGE_FILE))
            {
                url = File.ReadAllText(URL_STORAGE_FILE).Trim();
            }
            return url;
        }

        /// <summary>
        /// EnsureSuccessStatusCode throws on a non-2xx reply before anything is saved, so a failing
        /// endpoint never replaces the stored URL or _url.
        /// </summary>
        private static string TestConnection(HttpClient client, string baseUrl)
        {
            var response = client.GetAsync(baseUrl + "/hi").Result;
            response.EnsureSuccessStatusCode();

            // 儲存成功的 URL
            SaveSuccessfulUrl(baseUrl);
            _url = baseUrl;
            ElvoNoCalled = true;
            return response.Content.ReadAsStringAsync().Result;
        }
    }

}
