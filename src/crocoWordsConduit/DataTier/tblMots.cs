using System;


namespace crocoWordsConduit.DataTier
{
	/// <summary>
	/// @brief class tblMots
	/// 
	/// Representation of a Palm tblMots
	/// </summary>
	public class tblMots : aPalmItem, IComparable
	{
		// primary keys
		private int idPartie;
		private int idJoueur;

		// other fields
		private string mot;
		/// <summary>
        /// score for the word with the multiplier
        /// </summary>
		private Int16 score;
		/// <summary>
        /// score for the word without the multiplier
        /// </summary>
		private Int16 fullScore;

		/// <value>
		/// FullScore score of the word without any coef (for history)
		/// </value>
		public Int16 FullScore
		{
			set
			{
				fullScore = value;
			}
			get
			{
				return fullScore;
			}
		}

		/// <value>
		/// Score
		/// </value>
		public Int16 Score
		{
			set
			{
				score = value;
			}
			get
			{
				return score;
			}
		}

		/// <value>
		/// IdPartie
		/// </value>
		public int IdPartie
		{
			set
			{
				idPartie = value;
			}
			get
			{
				return idPartie;
			}
		}

		/// <value>
		/// IdJoueur
		/// </value>
		public int IdJoueur
		{
			set
			{
				idJoueur = value;
			}
			get
			{
				return idJoueur;
			}
		}

		/// <value>
		/// Mot found by the player
		/// </value>
		public string Mot
		{
			set
			{
				mot = value;
			}
			get
			{
				return mot;
			}
		}

		/// <summary>
		/// readFrom
		/// build the object with the raw data
		/// </summary>
		public void readFrom(byte[] record)
		{
			setRaw(record);
			// Offsets are FullScore 0-1, Score 2-3, IdJoueur 4-7, IdPartie 8-11, then Mot from 12
			// up to its zero byte.
			FullScore = getInteger();
			Score = getInteger();
			IdJoueur = getLong();
			IdPartie = getLong();
			Mot = getString();
		}

		public tblMots()
		{
		}

		public tblMots(byte[] record)
		{
			readFrom(record);
		}

		public int CompareTo(object x)
		{
			// Anything other than a tblMots throws InvalidCastException; null throws on the next
			// line.
			tblMots other = (tblMots) x;
			// Compares the other item against this one, so sorting puts the highest FullScore
			// first.
			return other.FullScore.CompareTo(FullScore);
		}
	}
}
