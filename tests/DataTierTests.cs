/*
 * Checks that Palm records convert to and from bytes, with the expected bytes written as uppercase
 * hex, and that the two byte-order converters write and read opposite orders.
 */
using System;
using System.Collections;
using crocoWordsConduit.DataTier;
using MiscUtil.Conversion;
using Xunit;

namespace crocoWordsConduit.Tests
{
	/// <summary>
	/// les enregistrements Palm, en octets big-endian
	/// </summary>
	public class DataTierTests
	{
		static string Hex(byte[] raw)
		{
			// Uppercase hex with no separators, the same form that the expected strings and the
			// stub database files use.
			return BitConverter.ToString(raw).Replace("-", "");
		}

		static byte[] Bytes(string hex)
		{
			// Two hex digits make each byte, so an odd trailing digit is dropped.
			byte[] raw = new byte[hex.Length / 2];
			for (int i = 0; i < raw.Length; i++)
				raw[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
			return raw;
		}

		[Fact]
		public void RecordsComeBackThroughRaw()
		{
			byte[] raw = new tblJoueurs { Valid = true, Joueur = "Alice", Passwd = "secret", Pseudo = "alice" }.toRaw();
			// The expected bytes hold Valid as FF, then each string followed by a zero byte.
			Assert.Equal("FF416C6963650073656372657400616C69636500", Hex(raw));
			tblJoueurs joueur = new tblJoueurs(raw);
			Assert.Equal(new object[] { true, "Alice", "secret", "alice" },
				new object[] { joueur.Valid, joueur.Joueur, joueur.Passwd, joueur.Pseudo });

			// putInteger et putLong commencent à une position paire
			raw = new tblResultat { Send = true, Score = -2, Joueur = 0x01020304, Tournoi = 12345 }.toRaw();
			// Score -2 is FFFE in two's complement and Tournoi 12345 is 00003039, both big-endian.
			Assert.Equal("FF00FFFE0102030400003039", Hex(raw));
			tblResultat resultat = new tblResultat(raw);
			Assert.Equal(new object[] { true, (short) -2, 0x01020304, 12345 },
				new object[] { resultat.Send, resultat.Score, resultat.Joueur, resultat.Tournoi });

			// la date de fin en secondes depuis le 1er janvier 1904
			raw = new tblTournoi("Noel", "2005-06-05").toRaw();
			// The four date bytes come before the name, though the constructor takes the name
			// first.
			Assert.Equal("BEC7F1004E6F656C00", Hex(raw));
			tblTournoi tournoi = new tblTournoi(raw);
			Assert.Equal("Noel 2005-06-05", tournoi.Nom + " " + tournoi.Fin);
		}

		[Fact]
		public void MotsAndPartieAreReadFromPalmBytes()
		{
			// FullScore 002D is 45 and Score 005A is 90, then come two four-byte ids and the
			// zero-ended word.
			tblMots mot = new tblMots(Bytes("002D005A000000020000000758594C4F50484F4E4500"));
			Assert.Equal(new object[] { (short) 45, (short) 90, 2, 7, "XYLOPHONE" },
				new object[] { mot.FullScore, mot.Score, mot.IdJoueur, mot.IdPartie, mot.Mot });
			// The score 00000154 is 340, and it is read before the name.
			tblPartie partie = new tblPartie(Bytes("00000154416C69636500"));
			Assert.Equal("Alice 340", partie.Joueur + " " + partie.Score);
		}

		[Fact]
		public void MotsSortByFullScoreHighestFirst()
		{
			ArrayList mots = new ArrayList {
				new tblMots { Mot = "CHAT", FullScore = 8, Score = 16 },
				new tblMots { Mot = "ZEBRE", FullScore = 30, Score = 1 },
				new tblMots { Mot = "KIWI", FullScore = 22, Score = 99 } };
			// The order follows FullScore alone: KIWI has the highest Score, 99, yet comes second.
			mots.Sort();
			Assert.Equal(new[] { "ZEBRE", "KIWI", "CHAT" },
				new[] { ((tblMots) mots[0]).Mot, ((tblMots) mots[1]).Mot, ((tblMots) mots[2]).Mot });
		}

		[Fact]
		public void ConvertersGiveOppositeByteOrders()
		{
			EndianBitConverter big = new BigEndianBitConverter();
			EndianBitConverter little = new LittleEndianBitConverter();
			Assert.Equal("01020304", Hex(big.GetBytes(0x01020304)));
			Assert.Equal("04030201", Hex(little.GetBytes(0x01020304)));
			Assert.Equal(0x01020304, big.ToInt32(Bytes("01020304"), 0));
			Assert.Equal(0x04030201, little.ToInt32(Bytes("01020304"), 0));
		}
	}
}
