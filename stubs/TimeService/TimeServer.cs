// Stand-in for the time web service that IdleManager asks: a small HTTP server on this machine that
// answers the TimeService path with this machine's current date and time, as XML.
using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// Main starts a listener on the given port, or 8085, and blocks on a console read while a
/// background task answers each request: the known path gets the time as XML, others 404.
/// </summary>
public static class TimeServer
{
    public const string Path = "/WebServices/TimeService.asmx/DateTimeNow";

    /// <summary>Serves on http://localhost:PORT/ until the listener is stopped.</summary>
    public static HttpListener Start(int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:" + port + "/");
        listener.Start();
        Task.Run(() => Serve(listener));
        return listener;
    }

    static void Serve(HttpListener listener)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (HttpListenerException)
            {
                return;
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            bool known = context.Request.Url.AbsolutePath == Path;
            string body = known
                ? "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<dateTime xmlns=\"http://tempuri.org/\">" + DateTime.Now.ToString("s", CultureInfo.InvariantCulture) + "</dateTime>"
                : "not found";
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = known ? 200 : 404;
            context.Response.ContentType = known ? "text/xml; charset=utf-8" : "text/plain";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
        Start(port);
        Console.WriteLine("Time service on http://localhost:" + port + Path + " (Enter or end of input stops it)");
        Console.ReadLine();
    }
}
