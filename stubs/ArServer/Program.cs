// Stand-in of the AR back end, run on its own:
//   dotnet run --project stubs/ArServer -- --urls http://127.0.0.1:5080 [--cards <folder for the recognition images>]
using System;
using System.Threading;

string urls = "http://127.0.0.1:5080", cards = null;
for (int i = 0; i + 1 < args.Length; i++)
{
    if (args[i] == "--urls") urls = args[++i];
    else if (args[i] == "--cards") cards = args[++i];
}
using var host = ArServer.ServerHost.Start(urls, cards);
Console.WriteLine("ArServer listening on " + host.BaseUrl + (cards == null ? "" : ", recognition images in " + cards));
var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
stop.Wait();
