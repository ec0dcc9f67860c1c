// Stand-in for crocoWords' score server www.wordscores.example, a game's
// server that is not rebuilt: a small HTTP server on 127.0.0.1 that the
// conduit reaches through http_proxy, with the pages that the conduit calls.
// Son dossier de données : comptes.txt (un login et son mot de passe par ligne),
// tournois.txt (servi tel quel par getTournoi2.php) et recus.txt, où chaque
// envoi accepté est ajouté en une ligne.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace WordScores
{
	public class ScoreServer
	{
		private readonly string data;
		private readonly TcpListener listener;

		public ScoreServer(string data, int port)
		{
			this.data = data;
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public int Port
		{
			get { return ((IPEndPoint) listener.LocalEndpoint).Port; }
		}

		public void Stop()
		{
			listener.Stop();
		}

		/// <summary>
		/// ScoreServer PORT DOSSIER : écrit d'abord le port pris (PORT 0 : un port libre)
		/// </summary>
		public static void Main(string[] args)
		{
			Console.WriteLine(new ScoreServer(args[1], int.Parse(args[0])).Port);
			Thread.Sleep(Timeout.Infinite);
		}

		private void Serve()
		{
			try
			{
				while (true)
				{
					using (TcpClient client = listener.AcceptTcpClient())
					{
						NetworkStream stream = client.GetStream();
						StreamReader reader = new StreamReader(stream, Encoding.ASCII);
						// requête sous forme proxy : GET http://www.wordscores.example/... HTTP/1.1
						string request = reader.ReadLine();
						while (!string.IsNullOrEmpty(reader.ReadLine())) ;
						byte[] body = Encoding.UTF8.GetBytes(Answer(new Uri(request.Split(' ')[1])));
						// une réponse par connexion
						byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nConnection: close\r\nContent-Length: " + body.Length + "\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n");
						stream.Write(head, 0, head.Length);
						stream.Write(body, 0, body.Length);
					}
				}
			}
			catch (SocketException)
			{
				// Stop()
			}
		}

		private string Answer(Uri url)
		{
			NameValueCollection q = new NameValueCollection();
			foreach (string pair in url.Query.TrimStart('?').Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0)
					q.Add(pair.Substring(0, eq), Uri.UnescapeDataString(pair.Substring(eq + 1)));
			}
			string j = q["j"];
			bool account = Array.IndexOf(File.ReadAllLines(Path.Combine(data, "comptes.txt")), j + " " + q["p"]) >= 0;
			try
			{
				switch (url.AbsolutePath)
				{
					case "/crocowords/checkLogin.php":
						return account ? "0 Login OK" : "1 Login ou mot de passe incorrect";
					case "/crocowords/getTournoi2.php":
						return File.ReadAllText(Path.Combine(data, "tournois.txt"));
					case "/crocowords/sendWord.php":
						string seed = j;
						int sum = int.Parse(q["lang"]);
						for (int i = 1; q["w" + i] != null; i++)
						{
							seed += q["w" + i];
							sum += int.Parse(q["s" + i]);
						}
						return Accept(url, q, account && q["c"] == CheckCode(seed, "" + sum));
					case "/crocowords/sendScore.php":
						return Accept(url, q, account && q["c"] == CheckCode(j, q["b"]));
					case "/crocowords/sendResultat.php":
						return Accept(url, q, account && q["c"] == CheckCode(j + q["t"], q["s"]));
				}
			}
			catch (Exception e)
			{
				return "9 Requete invalide : " + e.Message;
			}
			return "9 Page inconnue : " + url.AbsolutePath;
		}

		/// <summary>
		/// enregistre l'envoi accepté : la page et ses paramètres, hors mot de passe et code
		/// </summary>
		private string Accept(Uri url, NameValueCollection q, bool valid)
		{
			if (!valid)
				return "2 Envoi refuse : compte ou code de controle incorrect";
			StringBuilder line = new StringBuilder(Path.GetFileName(url.AbsolutePath));
			foreach (string key in q.AllKeys)
				if (key != "p" && key != "c")
					line.Append(" " + key + "=" + q[key]);
			File.AppendAllText(Path.Combine(data, "recus.txt"), line + "\n");
			Console.WriteLine(line);
			return "0 OK";
		}

		// le code de contrôle que calcule la conduite (checkCode)
		private static string CheckCode(string a, string b)
		{
			return Md5("C" + a.ToLower() + Md5(b.ToLower())).Substring(2, 8).ToUpper();
		}

		private static string Md5(string value)
		{
			using (MD5 md5 = MD5.Create())
				return BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(value))).Replace("-", "").ToLower();
		}
	}
}
