// A plain stand-in for the game's server, not a rebuilt server: an HTTP server on 127.0.0.1 that
// answers the client's /login/, /listen/, /command/, /api/, /admin/ and chat requests.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
	public sealed class GameServerHost : IDisposable
	{
		private readonly int requestedPort;
		private HttpListener listener;
		private CancellationTokenSource stopping;
		private readonly ConcurrentDictionary<string, BlockingCollection<string>> queues = new ConcurrentDictionary<string, BlockingCollection<string>>();
		internal readonly GameWorld world;

		public TimeSpan PollWait = TimeSpan.FromSeconds(1);
		public string SuperDealJson;

		public GameServerHost(int port = 0)
		{
			requestedPort = port;
			world = new GameWorld(this);
		}

		public int Port { get; private set; }

		public string Url
		{
			get { return "http://127.0.0.1:" + Port; }
		}

		public void Start()
		{
			Port = requestedPort != 0 ? requestedPort : FreePort();
			listener = new HttpListener();
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			stopping = new CancellationTokenSource();
			Task.Run(AcceptLoop);
		}

		public void Push(string playerKey, string message)
		{
			PlayerState player = world.FindPlayer(playerKey);
			Queue(player != null ? player.DeviceId : playerKey).Add(message);
		}

		public void PushCommand(string playerKey, string commandType, string dataJson)
		{
			Push(playerKey, "{\"com\":\"GameActivity\",\"command_parameters\":{\"command_type\":\"" + commandType + "\",\"data\":" + dataJson + "}}");
		}

		public void OfferChest(string playerKey, int gold)
		{
			PlayerState player = world.FindPlayer(playerKey);
			lock (player)
				world.OfferChest(player, gold);
		}

		public void PushAchievementProgress(string playerKey, int anum, int counter, int fulfillment)
		{
			PlayerState player = world.FindPlayer(playerKey);
			lock (player)
				world.AchievementProgress(player, anum, counter, fulfillment);
		}

		public void PushDailyQuest(string playerKey)
		{
			Push(playerKey, "{\"com\":\"DailyQuestUpdate\",\"daily_quest\":" + world.FindPlayer(playerKey).DailyQuestJson().ToJsonString() + "}");
		}

		public PlayerState GetPlayer(string deviceId)
		{
			return world.FindPlayer(deviceId);
		}

		public int GetGold(string deviceId)
		{
			return world.FindPlayer(deviceId).Gold;
		}

		public int GetCrystals(string deviceId)
		{
			return world.FindPlayer(deviceId).Crystals;
		}

		public void Dispose()
		{
			if (listener == null)
				return;
			stopping.Cancel();
			listener.Close();
			listener = null;
		}

		internal BlockingCollection<string> Queue(string deviceId)
		{
			return queues.GetOrAdd(deviceId, key => new BlockingCollection<string>());
		}

		private static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private async Task AcceptLoop()
		{
			while (!stopping.IsCancellationRequested)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Serve(context));
			}
		}

		private void Serve(HttpListenerContext context)
		{
			string answer;
			try
			{
				NameValueCollection form = ReadForm(context.Request);
				string deviceId = context.Request.Headers["uid"];
				answer = Route(context.Request.Url.AbsolutePath, form, deviceId);
			}
			catch (Exception e)
			{
				Console.WriteLine("GameServer: " + e);
				answer = "OperationFailed";
			}
			try
			{
				byte[] body = Encoding.UTF8.GetBytes(answer ?? string.Empty);
				context.Response.ContentType = "text/plain; charset=utf-8";
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
			catch (Exception)
			{
			}
		}

		private string Route(string path, NameValueCollection form, string deviceId)
		{
			switch (path)
			{
				case "/login/":
					return world.Login(form, deviceId);
				case "/listen/":
					return Listen(form);
				case "/command/":
					return world.Command(form["com"], form);
				case "/api/":
					return world.Api(form["api"], form, deviceId);
				case "/admin/":
					return "OperationFailed";
				case "/chat/api/":
					return world.chat.Api(form["com"], form);
			}
			if (path.StartsWith("/bundles/", StringComparison.Ordinal))
				return world.Bundle(path);
			return string.Empty;
		}

		private string Listen(NameValueCollection form)
		{
			PlayerState player = world.PlayerByToken(form["uid"]);
			if (player == null)
				return "need_login";
			string message;
			if (Queue(player.DeviceId).TryTake(out message, PollWait))
				return message;
			return string.Empty;
		}

		private static NameValueCollection ReadForm(HttpListenerRequest request)
		{
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			NameValueCollection form = HttpUtility.ParseQueryString(request.Url.Query);
			string contentType = request.ContentType ?? string.Empty;
			if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
			{
				string boundary = "--" + contentType.Substring(contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase) + 9).Trim('"');
				foreach (string part in body.Split(boundary))
				{
					int nameAt = part.IndexOf("name=", StringComparison.Ordinal);
					int valueAt = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
					if (nameAt < 0 || valueAt < 0)
						continue;
					string name = part.Substring(nameAt + 5, part.IndexOfAny(new[] { ';', '\r' }, nameAt + 5) - nameAt - 5).Trim('"');
					string value = part.Substring(valueAt + 4);
					if (value.EndsWith("\r\n", StringComparison.Ordinal))
						value = value.Substring(0, value.Length - 2);
					form[name] = value;
				}
			}
			else
				form.Add(HttpUtility.ParseQueryString(body));
			return form;
		}
	}
}
