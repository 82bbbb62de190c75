// Stand-in for the CD-key redemption server, which cannot be had here. It listens on a loopback
// port, reads the posted {gameId, clientId, code}, and always refuses, with a message, in the form
// the game's HttpHandler reads: {"code": N, "msg": "..."} where only code 0 would mean success.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace RedeemServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            using var listener = Start(port);
            Console.WriteLine($"redeem server stand-in on http://127.0.0.1:{port}/ (it refuses every code)");
            Task.Delay(-1).Wait();
        }

        public static HttpListener Start(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Task.Run(() => Serve(listener));
            return listener;
        }

        static async Task Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                try
                {
                    string body = await new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEndAsync();
                    var (status, code, msg) = Answer(context.Request.Url.AbsolutePath, body);
                    Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath} {body} -> {code} {msg}");
                    byte[] reply = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { code, msg },
                        new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json; charset=utf-8";
                    await context.Response.OutputStream.WriteAsync(reply);
                    context.Response.Close();
                }
                catch (Exception e)
                {
                    // a client that went away before its answer stops only its own request
                    Console.WriteLine($"request dropped: {e.Message}");
                }
            }
        }

        static (int status, int code, string msg) Answer(string path, string body)
        {
            if (path != "/redeemcode") return (404, 404, "没有这个接口");
            try
            {
                using var doc = JsonDocument.Parse(body);
                var root = doc.RootElement;
                if (!root.TryGetProperty("gameId", out _) || !root.TryGetProperty("clientId", out _) || !root.TryGetProperty("code", out var code))
                    return (400, 400, "兑换请求有误");
                return (200, 1001, $"兑换码 {code.GetString()} 无效或已被使用");
            }
            catch (JsonException)
            {
                return (400, 400, "兑换请求有误");
            }
        }
    }
}
