/*
 * Runs the whole conduit against the stub handheld and the stub score server. Each test gets fresh
 * copies of both data folders, a score server on a free local port set as the web proxy, and
 * HOTSYNC_HANDHELD pointing at its handheld copy. Tests then read the handheld databases and the
 * server's recus.txt to see what was synced and sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using crocoWordsConduit.DataTier;
using PDDirectLib;
using PDStandardLib;
using WordScores;
using Xunit;

namespace crocoWordsConduit.Tests
{
	/// <summary>
	/// la synchronisation par SyncForm.Main, avec le Palm et le serveur de scores de stubs/ ;
	/// les tests d'une même classe ne tournent pas en parallèle (réglages du processus)
	/// </summary>
	public class SyncTests : IDisposable
	{
		/// <summary>
		/// The stubs folder, four directories above the test binaries.
		/// </summary>
		static readonly string stubs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs");
		readonly string handheld = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		readonly string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		readonly ScoreServer server;

		public SyncTests()
		{
			Copy(Path.Combine(stubs, "handheld"), handheld);
			Copy(Path.Combine(stubs, "ScoreServer/data"), data);
			// Port 0 lets the system pick a free port, and server.Port reads the one taken.
			server = new ScoreServer(data, 0);
			// Every WebRequest without its own proxy now reaches the stub, which reads the full
			// URL from the proxy-form request line.
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", server.Port);
			Environment.SetEnvironmentVariable("HOTSYNC_HANDHELD", handheld);
		}

		public void Dispose()
		{
			server.Stop();
			Directory.Delete(handheld, true);
			Directory.Delete(data, true);
		}

		static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			// Only top-level files are copied, and a fresh random folder keeps File.Copy from
			// meeting an existing file.
			foreach (string file in Directory.GetFiles(from))
				File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
		}

		static string Sync()
		{
			// The stub HotSync log and the stub server's accepted sends both go to Console, so the
			// captured text holds both. The finally restores the real output even if Main throws.
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				SyncForm.Main();
			}
			finally
			{
				Console.SetOut(console);
			}
			return log.ToString();
		}

		static List<byte[]> Records(string database)
		{
			PDRecordAdapter table = (PDRecordAdapter) new PDDatabaseQueryClass().OpenRecordDatabase(database,
				"PDDirect.PDRecordAdapter", EAccessModes.amReadWrite);
			List<byte[]> records = new List<byte[]>();
			int index, category;
			object uniqueId;
			ERecordAttributes attributes;
			// ReadNext returns null after the last record but throws on an empty database, so this
			// helper only suits databases that have records.
			for (object raw; (raw = table.ReadNext(out index, out uniqueId, out category, out attributes)) != null; )
				records.Add((byte[]) raw);
			return records;
		}

		[Fact]
		public void WholeSync()
		{
			// un tournoi que le serveur ne liste plus
			File.WriteAllText(Path.Combine(handheld, "crWd_tblTournoi.txt"),
				"777 1 " + BitConverter.ToString(new tblTournoi("Ancien", "2005-06-05").toRaw()).Replace("-", ""));

			string log = Sync();

			Assert.Contains("Mot de passe refusé pour le joueur Bob", log);
			Assert.DoesNotContain("Exception", log);
			Assert.Equal(new[] { "Alice True", "Bob False", "$ False" },
				Records("crWd_tblJoueurs").ConvertAll(r => { tblJoueurs j = new tblJoueurs(r); return j.Joueur + " " + j.Valid; }));
			// The password and the check code never appear here, because Accept drops p and c
			// before it appends the line.
			Assert.Equal(new[] {
				"sendWord.php j=alice o=conduit1.2.2 lang=1 w1=XYLOPHONE s1=45 w2=ZEBRE s2=30 w3=KIWI s3=22 w4=JOUET s4=18 w5=MAISON s5=12",
				"sendScore.php j=alice b=340 l=1 o=conduit1.2.2",
				"sendWord.php j=alice o=conduit1.2.2 lang=2 w1=QUIZ s1=41",
				"sendScore.php j=alice b=95 l=2 o=conduit1.2.2",
				"sendResultat.php j=alice t=12345 s=250 o=conduit1.2.2" },
				File.ReadAllLines(Path.Combine(data, "recus.txt")));
			Assert.True(new tblResultat(Records("crWd_tblResultat")[0]).Send);
			// The Ancien record written above is expected to be gone.
			Assert.Equal(new[] { "Tournoi de Noel 2031-12-24", "Winter Cup 2031-12-31" },
				Records("crWd_tblTournoi").ConvertAll(r => { tblTournoi t = new tblTournoi(r); return t.Nom + " " + t.Fin; }));
		}

		[Fact]
		public void PasswordWithReservedCharacters()
		{
			tblJoueurs bob = new tblJoueurs { Joueur = "Bob", Pseudo = "bob", Passwd = "bon&passe" };
			File.WriteAllText(Path.Combine(handheld, "crWd_tblJoueurs.txt"), "3 0 " + BitConverter.ToString(bob.toRaw()).Replace("-", ""));
			// The server splits the query on & before it unescapes the values, so this account
			// only matches if the password reaches it escaped.
			File.AppendAllText(Path.Combine(data, "comptes.txt"), "bob bon&passe\n");

			Assert.Contains("SYNCHRONISATION DU JOUEUR Bob", Sync());
		}

		[Fact]
		public void EmptyGamesDatabaseDoesNotStopTheSync()
		{
			// The stub throws on reading an empty database, as a Palm does, and the sync is still
			// expected to reach the tournament score.
			File.WriteAllText(Path.Combine(handheld, "crWd_tblPartie.txt"), "");

			string log = Sync();

			Assert.DoesNotContain("Exception", log);
			Assert.Contains("Envoi du score de tournoi (250) vers le serveur", log);
		}

		[Fact]
		public void NoLoginSendsNothing()
		{
			File.WriteAllText(Path.Combine(handheld, "crWd_tblJoueurs.txt"), "");

			Assert.Contains("Informations de connexion à www.wordgames.example non trouvées", Sync());
			// Accept creates recus.txt on its first accepted send, so a missing file means nothing
			// was accepted.
			Assert.False(File.Exists(Path.Combine(data, "recus.txt")));
		}
	}
}
