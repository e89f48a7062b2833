/*
 * Calls the check service over HTTP: each method posts its request as UTF-8 JSON to the configured
 * base address followed by the method name, and deserializes the JSON reply into the expected
 * type.
 */
using System;
using System.Configuration;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace CheckLibrary
{
    /// <summary>
    /// 校验服务接口，地址取宿主程序 .config 的 appSettings 键 ToolCheckApiUrl
    /// </summary>
    internal class ToolCheckWebApi
    {
        /// <summary>
        /// 获取产品在该门店、该数据库类型下的规则，msg 为刷新频率
        /// </summary>
        public ResponseRuleModelV2 GetRuleByProductId_V3(string productId, string lockNo, string sqlType)
        {
            ReqRuleParamModelV2 param = new ReqRuleParamModelV2 { productId = productId, lockNo = lockNo, sqlType = sqlType };
            return Post<ResponseRuleModelV2>("GetRuleByProductId_V3", param);
        }

        /// <summary>
        /// 获取系统参数值
        /// </summary>
        public int GetSystemValue(string key)
        {
            ResponseDataModel ret = Post<ResponseDataModel>("GetSystemValue", new { key = key });
            // Convert.ToInt32 gives 0 for a null data and throws for text that is not a number.
            return Convert.ToInt32(ret.data);
        }

        /// <summary>
        /// 上传执行结果和采集结果
        /// </summary>
        public ResponseModel SaveDataCollect_V2(DataCollectModelV2 data)
        {
            return Post<ResponseModel>("SaveDataCollect_V2", data);
        }

        private T Post<T>(string method, object body)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // TrimEnd leaves exactly one slash between base address and method name; a missing
                // ToolCheckApiUrl key gives null and a NullReferenceException.
                string url = ConfigurationManager.AppSettings["ToolCheckApiUrl"].TrimEnd('/') + "/" + method;
                // UploadString sends a POST by default and throws WebException on a failed
                // connection or a non-success status, which reaches the caller.
                return JsonConvert.DeserializeObject<T>(client.UploadString(url, JsonConvert.SerializeObject(body)));
            }
        }
    }
}
