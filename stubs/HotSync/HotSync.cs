// Stand-in for Palm's HotSync Manager and the handheld: the types of Palm's
// COM libraries PDDirectLib and PDStandardLib that the crocoWords conduit uses,
// and no more. It is not Palm's code.
// Le Palm est le dossier nommé par la variable d'environnement HOTSYNC_HANDHELD ;
// chaque base Palm y est un fichier texte "<nom de la base>.txt", une ligne par
// enregistrement : l'identifiant unique, la catégorie et les octets en hexadécimal.
using System;
using System.Collections.Generic;
using System.IO;
using PDStandardLib;

namespace PDDirectLib
{
	public enum ESyncTypes { deFullSyncFromDesktop, deQuickSyncFromDesktop }

	public enum EAccessModes { amReadWrite }

	public enum EDbFlags { dfBackup }

	public enum ELogActivity { laAnything, laWarning }

	public class PDHotsyncInfo
	{
		public ESyncTypes SyncType
		{
			// SyncType is fixed to a full sync from the desktop in this stub; the real HotSync
			// reports the kind of sync in progress.
			get { return ESyncTypes.deFullSyncFromDesktop; }
		}
	}

	public interface PDSystemAdapter
	{
		PDHotsyncInfo PDHotsyncInfo { get; }
		void AddLogEntry(string text, ELogActivity activity, bool option1, bool option2);
	}

	public class PDSystemAdapterClass : PDSystemAdapter
	{
		public PDSystemAdapterClass()
		{
			if (!Directory.Exists(PDDatabaseQueryClass.Handheld))
				throw new InvalidOperationException("HotSync n'est pas lancé : HOTSYNC_HANDHELD ne nomme aucun dossier");
		}

		public PDHotsyncInfo PDHotsyncInfo
		{
			get { return new PDHotsyncInfo(); }
		}

		/// <summary>
		/// le journal HotSync : une ligne par entrée sur la sortie standard
		/// </summary>
		public void AddLogEntry(string text, ELogActivity activity, bool option1, bool option2)
		{
			Console.WriteLine((activity == ELogActivity.laWarning ? "ATTENTION " : "") + text);
		}
	}

	public interface PDDatabaseQuery
	{
		object OpenRecordDatabase(string name, string progId, EAccessModes mode);
		object CreateRecordDatabase(string name, string progId, string creator, string type,
			EAccessModes mode, EDbFlags flags, int version, int modification);
	}

	public class PDDatabaseQueryClass : PDDatabaseQuery
	{
		internal static string Handheld
		{
			get { return Environment.GetEnvironmentVariable("HOTSYNC_HANDHELD") ?? ""; }
		}

		public object OpenRecordDatabase(string name, string progId, EAccessModes mode)
		{
			string file = Path.Combine(Handheld, name + ".txt");
			if (!File.Exists(file))
				throw new FileNotFoundException("Base Palm absente : " + name, file);
			return new PDRecordAdapter(file);
		}

		public object CreateRecordDatabase(string name, string progId, string creator, string type,
			EAccessModes mode, EDbFlags flags, int version, int modification)
		{
			File.WriteAllText(Path.Combine(Handheld, name + ".txt"), "");
			return OpenRecordDatabase(name, progId, mode);
		}
	}
}

namespace PDStandardLib
{
	[Flags]
	public enum ERecordAttributes { raNone = 0, raDirty = 1, raBusy = 2 }

	/// <summary>
	/// une base Palm ouverte : ses enregistrements et le curseur de lecture
	/// </summary>
	public class PDRecordAdapter
	{
		private class Record
		{
			public int UniqueId;
			public int Category;
			public byte[] Data;
		}

		private readonly string file;
		private readonly List<Record> records = new List<Record>();
		private int next;

		internal PDRecordAdapter(string file)
		{
			this.file = file;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] f = line.Split(' ');
				if (f.Length < 3)
					continue;
				byte[] data = new byte[f[2].Length / 2];
				for (int i = 0; i < data.Length; i++)
					data[i] = Convert.ToByte(f[2].Substring(2 * i, 2), 16);
				records.Add(new Record { UniqueId = int.Parse(f[0]), Category = int.Parse(f[1]), Data = data });
			}
			IterationIndex = 0;
		}

		public bool EOF { get; private set; }

		public int IterationIndex
		{
			set
			{
				next = value;
				EOF = next >= records.Count;
			}
		}

		public object ReadNext(out int index, out object uniqueId, out int category, out ERecordAttributes attributes)
		{
			index = next;
			uniqueId = null;
			category = 0;
			attributes = ERecordAttributes.raNone;
			// comme sur le Palm, lire une base vide lève une exception
			if (records.Count == 0)
				throw new InvalidOperationException("Base Palm vide");
			if (next >= records.Count)
			{
				EOF = true;
				return null;
			}
			Record r = records[next++];
			uniqueId = r.UniqueId;
			category = r.Category;
			return r.Data;
		}

		public void Write(ref object uniqueId, int category, ERecordAttributes attributes, object data)
		{
			int id = (int) uniqueId;
			Record r = records.Find(x => x.UniqueId == id);
			if (r == null)
				records.Add(r = new Record { UniqueId = id });
			r.Category = category;
			r.Data = (byte[]) data;
			Save();
		}

		public void Remove(object uniqueId)
		{
			records.RemoveAll(x => x.UniqueId == (int) uniqueId);
			Save();
		}

		private void Save()
		{
			List<string> lines = new List<string>();
			foreach (Record r in records)
				lines.Add(r.UniqueId + " " + r.Category + " " + BitConverter.ToString(r.Data).Replace("-", ""));
			File.WriteAllLines(file, lines);
		}
	}
}
