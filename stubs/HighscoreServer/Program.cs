/*
 * Stand-in for the online leaderboard server (not the real service): an HttpListener on this
 * machine, on the port given as its argument.
 *   GET /add/NAME/SCORE  keeps one entry a name, with its best score
 *   GET /list            the entries best first, a "name|score" line each
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public static class HighscoreServer
{
    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]));
        Console.WriteLine("Leaderboard listening on port " + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port)
    {
        var scores = new Dictionary<string, int>();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                var parts = context.Request.Url.AbsolutePath.Trim('/').Split('/');
                var body = "";
                lock (scores)
                {
                    if (parts.Length == 3 && parts[0] == "add" && int.TryParse(parts[2], out var score))
                    {
                        var name = Uri.UnescapeDataString(parts[1]);
                        scores[name] = Math.Max(score, scores.GetValueOrDefault(name, int.MinValue));
                        body = "OK";
                    }
                    else if (parts[0] == "list")
                        body = string.Join("\n", scores.OrderByDescending(e => e.Value).Select(e => e.Key + "|" + e.Value));
                    else
                        context.Response.StatusCode = 404;
                }
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return listener;
    }
}
