// Stand-in for the game's analytics server: an HTTP server on 127.0.0.1 that keeps every JSON upload it gets.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class Program
{
	public static void Main(string[] args)
	{
		string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("ANALYTICS_PORT");
		if (string.IsNullOrEmpty(port)) port = "8765";
		string log = Environment.GetEnvironmentVariable("ANALYTICS_LOG");
		if (string.IsNullOrEmpty(log)) log = Path.Combine(Directory.GetCurrentDirectory(), "uploads.jsonl");
		string url = "http://127.0.0.1:" + int.Parse(port) + "/";

		var listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		Console.WriteLine("Analytics server listening on " + url + " (uploads kept in " + log + ")");

		int count = 0;
		while (true)
		{
			HttpListenerContext ctx = listener.GetContext();
			HttpListenerRequest req = ctx.Request;
			int status = 200;
			string answer;
			if (req.HttpMethod == "POST")
			{
				string body;
				using (var reader = new StreamReader(req.InputStream, req.ContentEncoding ?? Encoding.UTF8)) body = reader.ReadToEnd();
				try
				{
					// Re-serialising drops the body's line breaks: one upload, one line.
					using (JsonDocument doc = JsonDocument.Parse(body))
					{
						string line = JsonSerializer.Serialize(doc.RootElement, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
						File.AppendAllText(log, line + "\n");
						count++;
						Console.WriteLine("Upload " + count + " " + req.Url.AbsolutePath + ": " + line);
						answer = "{\"ok\":true,\"upload\":" + count + "}";
					}
				}
				catch (JsonException e)
				{
					status = 400;
					answer = "{\"ok\":false,\"error\":" + JsonSerializer.Serialize("not JSON: " + e.Message) + "}";
					Console.WriteLine("Refused a body that is not JSON on " + req.Url.AbsolutePath);
				}
			}
			else if (req.HttpMethod == "GET" && req.Url.AbsolutePath == "/")
				answer = "{\"uploads\":" + count + "}";
			else
			{
				status = req.HttpMethod == "GET" ? 404 : 405;
				answer = "{\"ok\":false}";
			}
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "application/json";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}
}
