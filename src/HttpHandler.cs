/*
 * Sends a request to the server named by an environment variable and returns the outcome through a
 * callback on Unity's main loop. GettInstance makes one HttpHandler on a GameObject that survives
 * scene loads. ReqMsg builds the request, Send runs it on the shared HttpClient, and WaitAnswer
 * polls the task each frame. The callback's flag is true only when the answer's code is 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// 消息类型: 每种消息对应服务器上的一个地址
/// </summary>
public enum EMsgType
{
    redeemcode,
}

/// <summary>
/// 一段要发送的数据
/// </summary>
public class HttpItem
{
    public string key;
    public string fileName;
    public byte[] data;

    public HttpItem(string key, string fileName, byte[] data)
    {
        this.key = key;
        this.fileName = fileName;
        this.data = data;
    }
}

/// <summary>
/// 兑换码请求
/// </summary>
[Serializable]
public class Redeemcode
{
    public string gameId;
    public string clientId;
    public string code;
}

/// <summary>
/// 服务器的回答: code 为 0 表示成功
/// </summary>
[Serializable]
public class HttpAnswer
{
    /// <summary>
    /// Any nonzero code counts as failure in the callback, this initial -1 included.
    /// </summary>
    public int code = -1;
    public string msg;
}

/// <summary>
/// 网络请求: 把数据发到服务器, 在游戏线程上回调结果。服务器地址来自设置 TOWN_REDEEM_URL
/// </summary>
public class HttpHandler : MonoBehaviour
{
    public const string ServerSetting = "TOWN_REDEEM_URL";

    static HttpHandler instance;
    /// <summary>
    /// One client serves all requests. A request still running after 10 seconds ends without a
    /// result, and WaitAnswer reports that as failure.
    /// </summary>
    static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

    public static HttpHandler GettInstance()
    {
        if (!instance)
        {
            var go = new GameObject("HttpHandler");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<HttpHandler>();
        }
        return instance;
    }

    /// <summary>
    /// 发送请求: isPost 为 true 时把所有数据拼成请求体 POST, 否则 GET
    /// </summary>
    public void ReqMsg(EMsgType type, Action<bool, string> callBack, Dictionary<string, string> headers, List<HttpItem> items, bool isPost)
    {
        string server = Environment.GetEnvironmentVariable(ServerSetting);
        if (string.IsNullOrEmpty(server))
        {
            Debug.LogError("没有设置服务器地址 " + ServerSetting);
            callBack(false, null);
            return;
        }
        // The enum name becomes the last path segment: a base ending in "/api/" with redeemcode
        // gives ".../api/redeemcode", since TrimEnd stops the slash doubling.
        var request = new HttpRequestMessage(isPost ? HttpMethod.Post : HttpMethod.Get, server.TrimEnd('/') + "/" + type);
        if (isPost)
        {
            var body = new List<byte>();
            // Data is joined in list order with nothing between, so items of 3 and 4 bytes give a
            // 7-byte body. Keys and file names are not sent.
            foreach (var item in items) body.AddRange(item.data);
            request.Content = new ByteArrayContent(body.ToArray());
            request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
        }
        StartCoroutine(WaitAnswer(Send(request), callBack));
    }

    static async Task<HttpAnswer> Send(HttpRequestMessage request)
    {
        using (var response = await client.SendAsync(request))
        {
            var answer = JsonUtility.FromJson<HttpAnswer>(await response.Content.ReadAsStringAsync());
            // An error status replaces code, for example with 404, even if the body said 0. A body
            // that is not valid JSON makes FromJson throw and the task fault.
            if (!response.IsSuccessStatusCode) answer.code = (int)response.StatusCode;
            return answer;
        }
    }

    IEnumerator WaitAnswer(Task<HttpAnswer> task, Action<bool, string> callBack)
    {
        // Checking once per frame keeps the callback on the main thread.
        while (!task.IsCompleted)
        {
            yield return null;
        }
        if (task.Status != TaskStatus.RanToCompletion)
        {
            // A cancelled task has a null Exception, hence the "?.".
            Debug.Log("请求失败: " + task.Exception?.GetBaseException().Message);
            callBack(false, null);
            yield break;
        }
        callBack(task.Result.code == 0, task.Result.msg);
    }
}
