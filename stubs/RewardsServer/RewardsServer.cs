// Stands in for the remote redeem-code server RedeemMenu asks: a small HTTP server on 127.0.0.1
// that answers every code with no reward ("0,0,0,0,0"), as a licence server that always refuses.
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public static class RewardsServer
{
	public const string Refusal = "0,0,0,0,0";

	// Listens on http://127.0.0.1:port/ and answers every GET with answer(code) (the refusal by default),
	// code being the request's "password" value. Dispose stops it. Only tests pass their own answer.
	public static IDisposable Start (int port, Func<string, string> answer = null)
	{
		if (answer == null)
			answer = code => Refusal;
		HttpListener listener = new HttpListener ();
		listener.Prefixes.Add ("http://127.0.0.1:" + port + "/");
		listener.Start ();
		Task.Run (async () => {
			while (listener.IsListening) {
				HttpListenerContext ctx;
				try {
					ctx = await listener.GetContextAsync ();
				} catch (Exception) {
					return;
				}
				byte[] body = Encoding.UTF8.GetBytes (answer (ctx.Request.QueryString ["password"] ?? ""));
				ctx.Response.ContentType = "text/plain";
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write (body, 0, body.Length);
				ctx.Response.Close ();
			}
		});
		return listener;
	}

	public static void Main (string[] args)
	{
		int port = 8787;
		for (int i = 0; i + 1 < args.Length; i++)
			if (args [i] == "--port")
				port = int.Parse (args [i + 1]);
		using (Start (port)) {
			Console.WriteLine ("RewardsServer (refuses every code) listening on http://127.0.0.1:" + port + "/");
			System.Threading.Thread.Sleep (System.Threading.Timeout.Infinite);
		}
	}
}
