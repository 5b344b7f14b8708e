/*
 * Gives tests a real HTTP source for downloads. The constructor picks a free loopback port, starts
 * an HttpListener there and runs a background loop that answers each request with the bytes of the
 * matching file under the folder. Dispose closes the listener, which stops that loop.
 */
using System.Net;
using System.Net.Sockets;

namespace GALREVAN.FileManagementService.ImageThumbnailGenerator.Tests
{
    /// <summary>
    /// Serves the files of one folder over HTTP on 127.0.0.1, at a free port; a missing file gives 404.
    /// </summary>
    public sealed class ImageServer : IDisposable
    {
        private readonly HttpListener _listener = new();

        public string Url { get; }

        public ImageServer(string folder)
        {
            // Port 0 makes the OS assign a free port. The probe is stopped at once so the
            // HttpListener can bind the same number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            _ = Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    var context = await _listener.GetContextAsync();
                    // The URL path, without its leading slash, is taken relative to folder, so Url
                    // + "app/cat.png" serves folder/app/cat.png.
                    var path = Path.Combine(folder, context.Request.Url.AbsolutePath.TrimStart('/'));

                    if (File.Exists(path))
                    {
                        await context.Response.OutputStream.WriteAsync(await File.ReadAllBytesAsync(path));
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    // Closing the response sends it, with the default status 200 when a file was
                    // written.
                    context.Response.Close();
                }
            });
        }

        public void Dispose() => _listener.Close();
    }
}
