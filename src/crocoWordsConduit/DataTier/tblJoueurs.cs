namespace crocoWordsConduit.DataTier 
{
	/// <summary>
	/// @brief tblJoueurs
	/// 
	/// beware !! field order is as important as the '=' !!
	/// cf readFrom
	/// </summary>
	public class tblJoueurs: aPalmItem
	{
		// fileds
		private string joueur;
		private string pseudo;
		private string passwd;
		private bool valid;

		/// <value> Valid : establish if the player is really on the db </value>
		public bool Valid
		{
			set
			{
				valid = value;
			}
			get
			{
				return valid;
			}
		}

		/// <value>
		/// Joueur : user real name </param>
		/// </value>
		public string Joueur
		{
			set
			{
				joueur = value;
			}
			get
			{
				return joueur;
			}
		}

		/// <value>
		/// input pseudo </param>
		/// </value>
		public string Pseudo
		{
			set
			{
				pseudo = value;
			}
			get
			{
				return pseudo;
			}
		}

		/// <value>
		/// input passwd </param>
		/// </value>
		public string Passwd
		{
			set
			{
				passwd = value;
			}
			get
			{
				return passwd;
			}
		}

		/// <summary>
		/// readFrom
		/// parsing the palm object 
		/// 
		/// </summary>
		public void readFrom(byte[] record)
		{
			// setting raw
			setRaw(record);
			// Layout is a one-byte flag at 0, then Joueur, Passwd and Pseudo as zero-terminated
			// strings; toRaw must write the same order.
			valid = getBoolean();
			Joueur = getString();
			Passwd = getString();
			Pseudo = getString();
		}

		/// <summary>
		/// toPalm
		/// build a raw view of the object
		/// </summary>
		public byte[] toRaw()
		{
			prepareRaw();
			putBoolean(valid);
			// A null name, password or pseudo throws in putString.
			putString(Joueur);
			putString(Passwd);
			putString(Pseudo);
			return getRaw();
		}

		public tblJoueurs()
		{
		}

		public tblJoueurs(byte[] record)
		{
			readFrom(record);
		}
	}
}
