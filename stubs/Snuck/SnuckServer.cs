// Stand-in for the SNUCK wallet app's local server and its key-validation server: one loopback HTTP server keeping balances per client id.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Stubs
{
    /// <summary>
    /// GET /api/balance?guid= → {"error","key","balance","consume"} with the client's balance;
    /// GET /api/consume?guid=&amp;amount= → deducts when the balance covers it and returns a one-time key;
    /// GET /?type=request&amp;cmd=consume_validate&amp;key= → the consumed amount as text, once per key.
    /// </summary>
    public static class SnuckServer
    {
        static readonly object gate = new object();
        static readonly Dictionary<string, float> balances = new Dictionary<string, float>();
        static readonly Dictionary<string, float> keys = new Dictionary<string, float>();
        static HttpListener listener;

        public static void Start(int port, IDictionary<string, float> initialBalances)
        {
            Stop();
            lock (gate)
            {
                balances.Clear();
                keys.Clear();
                foreach (var pair in initialBalances)
                    balances[pair.Key] = pair.Value;
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("[snuck] server on 127.0.0.1:" + port);
            var current = listener;
            Task.Run(async () =>
            {
                while (current.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await current.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    try
                    {
                        Answer(context);
                    }
                    catch (Exception ex)
                    {
                        // A client that hung up must not stop the server.
                        Console.WriteLine("[snuck] " + ex.Message);
                    }
                }
            });
        }

        public static void Stop()
        {
            if (listener == null)
                return;
            listener.Close();
            listener = null;
        }

        static void Answer(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            string guid = query["guid"] ?? string.Empty;
            int status = 200;
            string body;
            lock (gate)
            {
                float balance;
                balances.TryGetValue(guid, out balance);
                float amount;
                switch (context.Request.Url.AbsolutePath)
                {
                    case "/api/balance":
                        body = Json(null, null, balance, 0);
                        break;
                    case "/api/consume":
                        if (!float.TryParse(query["amount"], NumberStyles.Float, CultureInfo.InvariantCulture, out amount) || amount <= 0)
                            body = Json("invalid amount", null, balance, 0);
                        else if (amount > balance)
                            body = Json("insufficient balance", null, balance, 0);
                        else
                        {
                            string key = Guid.NewGuid().ToString("N");
                            balances[guid] = balance - amount;
                            keys[key] = amount;
                            body = Json(null, key, balance - amount, amount);
                        }
                        break;
                    case "/":
                        string k = query["key"] ?? string.Empty;
                        if (query["type"] == "request" && query["cmd"] == "consume_validate" && keys.TryGetValue(k, out amount))
                        {
                            keys.Remove(k);
                            body = amount.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            status = 400;
                            body = "error: unknown or spent key";
                        }
                        break;
                    default:
                        status = 404;
                        body = "error: not found";
                        break;
                }
            }
            Console.WriteLine("[snuck] " + context.Request.Url.PathAndQuery + " → " + status + " " + body);
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static string Json(string error, string key, float balance, float consume)
        {
            return JsonSerializer.Serialize(new Dictionary<string, object> { { "error", error }, { "key", key }, { "balance", balance }, { "consume", consume } });
        }
    }
}
