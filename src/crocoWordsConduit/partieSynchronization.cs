/*
 * Runs as a HotSync conduit that moves word-game data between a handheld's record databases and a
 * web score server. Main hands control to Worker.Synchronize, which first reconciles the
 * tournament database with the server's list. It then checks each stored login with the server,
 * and for every accepted player sends the top words and best solo score for both languages, plus
 * unsent tournament results. It ends by writing a last-sync record. The steps share state through
 * Worker fields: login, password, idJoueur, joueur and lang must be set before the import and send
 * methods read them.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text ;
using System.IO;
using System.Net;
using crocoWordsConduit.DataTier;
using PDDirectLib;
using PDStandardLib;
using System.Windows.Forms;


namespace crocoWordsConduit
{
	/// <summary>
	/// Formulaire de la conduite de synchronisation
	/// </summary>
	public class SyncForm 
	{

		public SyncForm()
		{
		
		}

		[STAThread]
		public static void Main()
		{
			Worker worker = new Worker();
			worker.Synchronize();
		}
		
	}
}
//-------------------------------------------------------------------------------
namespace crocoWordsConduit
{
	/// <summary>
	/// Keeps all state for one synchronization run; its methods are only meant to be called through
	/// Synchronize in its fixed order.
	/// </summary>
	internal class Worker 
	{
		/// <summary>
		/// info and warning write through this adapter, so nothing may log before Synchronize has
		/// created it.
		/// </summary>
		private PDDirectLib.PDSystemAdapter pdSys;
		private PDDirectLib.PDHotsyncInfo pdHotSyncInfo;
		private PDStandardLib.PDRecordAdapter dbMots;
		private PDStandardLib.PDRecordAdapter dbTournois;
		private PDStandardLib.PDRecordAdapter dbParties;
		private PDDirectLib.PDDatabaseQuery query;
		/// <summary>
		/// Holds the tblMots records of the current player and language; importMots only appends,
		/// so callers clear it first.
		/// </summary>
		private ArrayList mots = new ArrayList();
		/// <summary>
		/// Starts with every tournament UID on the device; getTournoi removes those the server
		/// still lists, and purgeTournoi deletes the rest.
		/// </summary>
		private ArrayList tournoisIds = new ArrayList();
        /// <summary>
        /// logins, passwords and joueurs share the players' record unique IDs as keys and are
        /// filled together, only for logins the server accepted.
        /// </summary>
        private Hashtable logins = new Hashtable();
        private Hashtable passwords = new Hashtable();
		private Hashtable joueurs = new Hashtable();
		private String login="";
		/// <summary>
		/// Also the text that info and warning replace with xxxx, so it must hold the password of
		/// whichever player is being logged about.
		/// </summary>
		String password;
		/// <summary>
		/// Highest solo score of the current player and language; zero means no score is sent.
		/// </summary>
		int bestScore ;
		int idJoueur;
		string joueur;
		/// <summary>
		/// Language as used by record categories: 1 for FR, 2 otherwise, matching getLangId.
		/// </summary>
		int lang;
		//---------------------------------------------
		public Worker()
		{
		
		}
        //---------------------------------------------
		public void Synchronize()
		{
			try
			{
				// Creating the adapter throwing is taken to mean the program was not started by
				// HotSync, and the run stops.
				this.pdSys = new PDSystemAdapterClass();
			}
			catch
			{
				MessageBox.Show("Cette conduite ne peut être lancée que par Hotsync.");
				return;
			}

			try 
			{
				pdHotSyncInfo = pdSys.PDHotsyncInfo;

				this.query = new PDDatabaseQueryClass();

				// Only full or quick syncs from the desktop do any work; any other sync type is
				// just logged.
				if ((this.pdHotSyncInfo.SyncType == PDDirectLib.ESyncTypes.deFullSyncFromDesktop)
					||(this.pdHotSyncInfo.SyncType == PDDirectLib.ESyncTypes.deQuickSyncFromDesktop))
				{
					info("synchronisation en cours.");
					
					// suppression des tournois obsolètes
					importTournoi();
					// Must run after importTournoi has filled tournoisIds and before purgeTournoi,
					// or valid tournaments would be deleted.
					getTournoi();
					purgeTournoi();
					
					
					// Obtient les login et pass qui ont été entrés sur le Palm
					// il y a généralement un login par joueur
					importLoginInfos();

					// si pas de login trouvé, on prévient l'utilisateur qu'il
					// faut rentrer un login sur le Palm
					if (logins.Keys.Count==0)
					{
						warning("Informations de connexion à www.wordgames.example non trouvées");
						warning("(Pour synchroniser vos scores en ligne, vous devez saisir votre login et mot de passe dans crocoWords.)");
						return;
					}
					else
					{
						// on boucle sur les user/pass qui ont étés trouvés
						foreach(Object oIdJoueur in logins.Keys)
						{
							// The per-player fields are set here because importMots, importPartie,
							// the send methods and importResultats all read them.
							this.idJoueur = (int) oIdJoueur;
                     this.joueur = (String) joueurs[oIdJoueur] ;
							info("SYNCHRONISATION DU JOUEUR "+joueur);
							
							this.login = (string) logins[oIdJoueur];
							this.password = (string) passwords[oIdJoueur];
                     
							// The same read-and-send steps run twice, once with lang 1 and once
							// with lang 2.
							lang = 1;
							info("lang=FR");
							// lecture des mots sur le palm
							mots.Clear();
							importMots();
							
							// envoi vers le serveur
							sendMots();
							
							//lecture de la meilleur partie solo sur le palm
							bestScore = 0;
							importPartie();
							
							// envoi vers le serveur
							if (bestScore>0) sendPartie();

							lang = 2;
							info("lang=EN");
							// lecture des mots sur le palm
							mots.Clear();
							importMots();
							
							// envoi vers le serveur
							sendMots();
							
							//lecture de la meilleur partie solo sur le palm
							bestScore = 0;
							importPartie();
							
							// envoi vers le serveur
							if (bestScore>0) sendPartie();

							
							// lecture des résultat de tournois
							importResultats();

						}//boucle sur les joueurs
					}

					//on enregistre l'heure du dernier HotSync
					setLastHotsyncTime();
                        
				}
				else
				{
					warning("CrocoWords : pdHotSyncInfo.SyncType = "+this.pdHotSyncInfo.SyncType);
				}	
            }
			catch(Exception e)
			{
                // Any failure ends the whole run, including the remaining players, and is only
                // logged.
                warning("Exception:"+e);
			}

		}//synchronize()
        //--------------------------------------------
		private void importLoginInfos()
		{
			info("Recherche des joueurs enregistrés sur le Palm");

            PDRecordAdapter dbJoueurs = null;
			try
			{
				ERecordAttributes attributes;
				int index;
				object uniqueID;
				int category;
				byte[] raw = null;

				attributes = ERecordAttributes.raDirty
					|ERecordAttributes.raBusy;
				dbJoueurs = (PDRecordAdapter) this.query.OpenRecordDatabase("crWd_tblJoueurs",
					"PDDirect.PDRecordAdapter",
					PDDirectLib.EAccessModes.amReadWrite);

            // Records are read one ahead: each pass handles the record from the previous ReadNext,
            // then fetches the next, stopping when the adapter reports EOF.
            if (!dbJoueurs.EOF)
            {
                raw= (byte[]) dbJoueurs.ReadNext(out index, out uniqueID, out category, out attributes);
				
                while (!dbJoueurs.EOF)
                {
						
                    if (raw != null && raw.Length > 0)
                    {
                        tblJoueurs record = new tblJoueurs(raw);

							record.UniqueId = uniqueID;

							// Setting the password first lets the refusal warning below mask this
							// player's password.
							this.password = record.Passwd;
							debug("joueur="+record.Joueur+" login="+record.Pseudo+" pwd="+record.Passwd+" UID="+uniqueID);
							
							// Joueur <> $ : "$" correspond au last sync time
							if (record.Pseudo != "" && record.Joueur!="$")
							{
								debug("Joueur='"+record.Joueur+"'");
								// le joueur est-il connu par le serveur ?
								// on test tout de même les logins même si défà marqués Valide
								// par souci de compatibilité avec la synchro web
								if (testLogin(record.Pseudo,record.Passwd))
								{
									// Hashtable.Add throws on a duplicate key, which the catch
									// below would turn into a warning that ends the scan.
									joueurs.Add(uniqueID,record.Joueur);
									logins.Add(uniqueID,record.Pseudo);
									passwords.Add(uniqueID,record.Passwd);
									// mise à jour du flag valide sur le palm et écriture en base
									if (!record.Valid)
									{
										record.Valid = true;
										object uniqueID2 = (int) record.UniqueId;
										// The Valid flag is written back by passing the record's
										// own unique ID.
										dbJoueurs.Write(ref uniqueID2, 0, PDStandardLib.ERecordAttributes.raNone, record.toRaw());
										info("Validation du pseudo");
									}
								}
								else
								{
									warning("Mot de passe refusé pour le joueur "+record.Joueur+"(login="+record.Pseudo+")");
								}
							}
                    }
						
					raw= (byte[]) dbJoueurs.ReadNext(out index, out uniqueID, out category, out attributes);
                }
            }
            }
			catch(Exception e)
			{
				warning("Exception dans ImportLoginInfos:"+e);
			}		

			

		}//importLoginInfos()
		//--------------------------------------------
		private bool testLogin(String login,String pass)
		{
        	// The login and password are URL-escaped into the query string of a single GET
        	// request.
        	String server = "http://www.wordscores.example/crocowords/checkLogin.php";

        	StringBuilder callParams = new StringBuilder();
        	callParams.Append("?j=" + Uri.EscapeDataString(login));
        	callParams.Append("&p=" + Uri.EscapeDataString(pass));

			// on garde le password en registre pour la censure des logs
			this.password = pass;

        	String ret = getURL(server + callParams);

			// Only a reply starting with "0 " counts as accepted; a failed request throws out of
			// this method into the caller's catch.
			return (ret.StartsWith("0 "));

		}//testLogin()
		//--------------------------------------------
		private void importMots()
		{
			info("Lecture des meilleurs mots");
			dbMots = (PDStandardLib.PDRecordAdapter) this.query.OpenRecordDatabase("crWd_tblMots",
				"PDDirect.PDRecordAdapter",
				PDDirectLib.EAccessModes.amReadWrite);

			int index=0;
			object uniqueID=null;
			int category=0;
			PDStandardLib.ERecordAttributes attributes=0;
			byte[] raw=null;

			// Rewinds to the first record before reading.
			dbMots.IterationIndex = 0;

            // The empty case returns here because the loop below would start with a ReadNext.
            if (dbMots.EOF)
			{
				info("Aucun mot en mémoire");
				return;
			}

			try
			{
            raw= (byte[]) dbMots.ReadNext(out index, out uniqueID, out category, out attributes);
				
            while (!dbMots.EOF)
            {
						
                // Records are filtered first by category, which must equal the current lang, then
                // by player ID.
                if (raw != null && raw.Length > 0 && category==lang)
                {
                    tblMots record = new tblMots(raw);

						record.EAttributes = attributes;
						record.Index = index;
						record.UniqueId = uniqueID;
						record.Category = category;
						record.Raw = raw;

						if (record.IdJoueur==this.idJoueur) mots.Add(record);
                }
						
				raw= (byte[]) dbMots.ReadNext(out index, out uniqueID, out category, out attributes);
            }
            }
			catch(Exception e)
			{
				warning("Exception dans importMots:"+e);
			}		


		}//importMots()
		//--------------------------------------
		private void sendMots()
		{
			debug("sendMots()");
		
			// Sorting uses tblMots' own comparison, and the first five entries after it are the
			// ones sent.
			mots.Sort();

			int i=0;
			ArrayList SMots = new ArrayList();
			ArrayList SScore = new ArrayList();
			
			// on envoi au maximum 5 mots
			int SMotsCount = 5;
			if (mots.Count<SMotsCount)
				SMotsCount = mots.Count;

			for(i=0;i<SMotsCount;i++)
			{
				SMots.Add(((tblMots)mots[i]).Mot);
				SScore.Add(((tblMots)mots[i]).FullScore);
				debug("["+i+"] = "+((tblMots)mots[i]).Mot);
			}
			
			info("Envoi des meilleurs mots vers le serveur :");
			// checkKey is lang plus the sum of the sent scores, so lang 1 with scores 10 and 20
			// gives 31. The (short) cast unboxes, which requires FullScore to be a short.
			int checkKey = lang;
			// calcul du checkKey
			for(i=0;i<SMotsCount;i++)			
			{
				checkKey += (short) SScore[i];
			}

			// The seed is the login followed by the sent words joined in order; with checkKey it
			// forms the c parameter.
			String seed = login;
			for(i=0;i<SMotsCount;i++)
			{
				seed= seed+SMots[i];
			}
			String key = checkCode(seed,""+checkKey);

			
        	String server = "http://www.wordscores.example/crocowords/sendWord.php";

        	StringBuilder callParams = new StringBuilder();
        	callParams.Append("?j=" + Uri.EscapeDataString(login));
        	callParams.Append("&p=" + Uri.EscapeDataString(password));
        	callParams.Append("&c=" + key);
        	callParams.Append("&o=conduit1.2.2");
        	callParams.Append("&lang=" + lang);
			// Words and scores are numbered from 1, as w1/s1 to w5/s5.
			for(i=0;i<SMotsCount;i++)
			{
	        	callParams.Append("&w");
        		callParams.Append(i+1);
        		callParams.Append("=" + SMots[i]);
	        	callParams.Append("&s");
        		callParams.Append(i+1);
        		callParams.Append("=" + SScore[i]);
			}

        	server = server + callParams;

        	// The server's reply is not checked.
        	getURL(server);
		}
        //----------------------------------	
		private void importPartie()
		{
			info("Meilleure partie solo :");

			dbParties = (PDStandardLib.PDRecordAdapter) this.query.OpenRecordDatabase("crWd_tblPartie",
				"PDDirect.PDRecordAdapter",
				PDDirectLib.EAccessModes.amReadWrite);

			int index=0;
			object uniqueID=null;
			int category=lang;
			PDStandardLib.ERecordAttributes attributes=ERecordAttributes.raDirty
				|ERecordAttributes.raBusy;
			byte[] raw=null;

			bestScore = 0;

			dbParties.IterationIndex = 0;
			// An empty database is not read, and bestScore stays zero.
			if (!dbParties.EOF) // une base vide ne se lit pas
            raw= (byte[]) dbParties.ReadNext(out index, out uniqueID, out category, out attributes);
			
            while (!dbParties.EOF)
            {
						
                if (raw != null && raw.Length > 0 && category==lang)
                {
                    tblPartie record = new tblPartie(raw);

						record.EAttributes = attributes;
						record.Index = index;
						record.UniqueId = uniqueID;
						record.Category = category;
						record.Raw = raw;

						debug("Score : "+record.Joueur+" ("+record.Score+")");
                       
						// The player name is compared case-insensitively, and only a higher score
						// replaces the current best.
						if (record.Joueur.ToLower().Equals(joueur.ToLower()) 
							&& this.bestScore<record.Score) 
							this.bestScore = record.Score;
                }
						
				raw= (byte[]) dbParties.ReadNext(out index, out uniqueID, out category, out attributes);
            }

			info("Score = "+bestScore);
		} //importPartie()
        //---------------------------------
		private void ouvreBaseTournois()
		{
			// Opens the tournament database. If that throws, it is created, and if creation
			// returns null, it is opened again.
			try //essaie d'ouvrir la base
			{
				this.dbTournois = (PDStandardLib.PDRecordAdapter)this.query.OpenRecordDatabase("crWd_tblTournoi",
					"PDDirect.PDRecordAdapter",
						PDDirectLib.EAccessModes.amReadWrite);
			}
			catch
			{
				this.dbTournois = 
					(PDStandardLib.PDRecordAdapter)
					this.query.CreateRecordDatabase("crWd_tblTournoi", 
					"PDDirect.PDRecordAdapter",
					"crWd", 
					"DATA" , 
					EAccessModes.amReadWrite, 
					EDbFlags.dfBackup,
					1,
					0);

				if (this.dbTournois == null)
				{
					this.dbTournois =
						(PDStandardLib.PDRecordAdapter)
						this.query.OpenRecordDatabase("crWd_tblTournoi", 
						"PDDirect.PDRecordAdapter",
						PDDirectLib.EAccessModes.amReadWrite);
				}
			}
		}
		//-----------------------------
		private void importResultats()
		{
			PDStandardLib.PDRecordAdapter recResultats = null;
			// A missing results database just means there is nothing to send.
			try //si la base de resultat n'existe pas, on aborde l'import
			{
				recResultats = (PDStandardLib.PDRecordAdapter)this.query.OpenRecordDatabase("crWd_tblResultat",
					"PDDirect.PDRecordAdapter",
					PDDirectLib.EAccessModes.amReadWrite);

			}
			catch 
			{
				info("Pas de résultat de tournoi à envoyer au serveur");

				return ; // pas de résultat à importer
			}
	

			int index=0;
			object uniqueID=null;
			int category=0;
			PDStandardLib.ERecordAttributes attributes=ERecordAttributes.raDirty
				|ERecordAttributes.raBusy;
			byte[] raw=null;

			recResultats.IterationIndex = 0;
			// A first read that throws is treated as an empty database.
			try
			{
				raw= (byte[]) recResultats.ReadNext(out index, out uniqueID, out category, out attributes);
			}
			catch(Exception) //base vide
			{
				info("Pas de résultat de tournoi à envoyer au serveur");
				return;
			}	
			
			while (!recResultats.EOF)
			{
						
				if (raw != null && raw.Length > 0)
				{
					tblResultat record = new tblResultat(raw);

					record.EAttributes = attributes;
					record.Index = index;
					record.UniqueId = uniqueID;
					record.Category = category;
					record.Raw = raw;
					// Only results not yet flagged as sent and belonging to the current player ID
					// are posted.
					if (!record.Send && record.Joueur==this.idJoueur) // résultat pas encore envoyé
					{
						info("Envoi du score de tournoi ("+record.Score+") vers le serveur");
						debug("tournoi="+record.Tournoi);

						// The check code ties the login and tournament to the score.
						string key = checkCode(login+record.Tournoi,""+record.Score);
				
						String server = "http://www.wordscores.example/crocowords/sendResultat.php";
				
						StringBuilder callParams = new StringBuilder();
						callParams.Append("?j=" + Uri.EscapeDataString(login)); 
						callParams.Append("&p=" + Uri.EscapeDataString(password));
						callParams.Append("&c=" + key);
						callParams.Append("&t="+record.Tournoi);
						callParams.Append("&s="+record.Score);
						callParams.Append("&o=conduit1.2.2");
				
						server = server + callParams;
				
						String ret = getURL(server);
						
						// On success, the Send flag is written back so the result is not posted on
						// the next sync; any other reply is logged as a warning.
						if (ret.StartsWith("0 "))
						{
						record.Send = true ;
						// on met à jour la DataBase palm
						object uniqueID1 = (int) record.UniqueId;
						recResultats.Write(ref uniqueID1, 0, PDStandardLib.ERecordAttributes.raNone, record.toRaw());
						}
						else
						{
							warning(ret);
						}
					}
				}
						
				raw= (byte[]) recResultats.ReadNext(out index, out uniqueID, out category, out attributes);
			}
		}
		//--------------------------------
		private void importTournoi()
		{
			// ouvre la base des tournois si elle existe
			// si non : la créée.
			ouvreBaseTournois();

			int index=0;
			object uniqueID=null;
			int category=0;
			PDStandardLib.ERecordAttributes attributes=0;
			byte[] raw=null;

			try
			{
				this.dbTournois.IterationIndex = 0;
				if (!dbTournois.EOF)
				{
					raw= (byte[]) dbTournois.ReadNext(out index, out uniqueID, out category, out attributes);
					
					while (!dbTournois.EOF)
					{
						
						if (raw != null && raw.Length > 0)
						{
							// Only the record's UID is kept, for the purge list.
							tblTournoi record = new tblTournoi(raw);
						
							record.UniqueId = uniqueID;
							tournoisIds.Add(uniqueID);
					
						}
						
						raw= (byte[]) dbTournois.ReadNext(out index, out uniqueID, out category, out attributes);
					}
				}
			}
			catch(Exception e)
			{
				warning("Exception dans importTournoi : "+e);
			}		

		}//importTournoi()
		//------------------------------------------
		private void getTournoi()
		{
			info("Recupération des tournois en cours.");
        	String server = "http://www.wordscores.example/crocowords/getTournoi2.php";

			StreamReader reader = getStreamURL(server);


			String line;
			while( (line=reader.ReadLine()) != null)
			{
				if (line!="")
				{
					debug(line);

					// Each non-empty line holds semicolon-separated fields: name, end, language,
					// seed and a marker. Only lines whose fifth field starts with "xx" are used.
					string[] sTournoi = line.Split(';');

					// i=4 : c'est un nouveau tournoi disponible
					if (sTournoi.Length>4 && sTournoi[4].StartsWith("xx"))
					{
						// non du tournoi
						string nom = sTournoi[0];
						string fin = sTournoi[1];
						// langue : FR ou EN
						string lang = sTournoi[2];
						// A seed that does not parse throws out to Synchronize's catch.
						long seed = long.Parse(sTournoi[3]);
					
						tblTournoi nTournoi = new tblTournoi(nom,fin);
						
						// calcul de l'id du tournoi
						long id = getIdTournoi(seed,lang);

						nTournoi.UniqueId = id;
						nTournoi.Category = getLangId(lang);
					
						byte[] bTournoi = nTournoi.toRaw();

						// Contains compares with Equals, so a stored UID only matches if it is a
						// boxed int of the same value.
						object UID = (int) id;

						if (tournoisIds.Contains(UID))
							tournoisIds.Remove(UID);//le tournoi existait déjà
						else
						{
							//tournoi trouvé sur le serveur et non sur le palm
							// => à ajouter
	
							info("Importation du nouveau tournoi : "+nTournoi.Nom);
							
							// New tournaments are written under the computed ID, with category 1
							// for FR and 2 otherwise.
							dbTournois.Write( ref UID , getLangId(lang) , PDStandardLib.ERecordAttributes.raNone , bTournoi  );
						}
					}
				}
			}//boucle sur les lignes recues par le serveur
			reader.Close();
		
		}//getTournoi()
        //----------------------------------------
		private int getLangId(String lang)
		{
			// Any value other than "FR", including "EN" or an empty string, maps to 2.
			if (lang.Equals("FR"))
				return 1;
			else
				return 2;
		}//getLangId()
        //------------------------------------------
		private long getIdTournoi(long seed,String lang)
		{
			String date = getJourServeur();

			// checkCode returns 8 hex characters, and the last six are kept, so the ID is at most
			// 0xFFFFFF (16777215) and fits the int cast in getTournoi.
			String key = (checkCode(""+seed,lang+date)).Substring(2,6);
			debug(date+" : "+key);
			long id = Int64.Parse(key,System.Globalization.NumberStyles.HexNumber);

			debug("getIdTournoi: seed="+seed+", lang="+lang+"  :  ID="+id);
			return id;
		}//getIdTournoi()
        //-------------------------------------------
		private String getJourServeur()
		{
			return heureServeur().ToString("yyyy-MM-dd");
		}//getJourServeur()
        //------------------------------------------
		private DateTime heureServeur()
		{
			DateTime heure = DateTime.Now.ToUniversalTime();
			// The server day is UTC plus one hour, so the date string changes at 23:00 UTC.
			DateTime hServeur = heure.AddHours(1);
			
			return hServeur;
		}//heureServeur()
        //---------------------------
		private void purgeTournoi()
		{
			debug("Purge des tournois");
			// Each remaining UID is unboxed to int and removed from the device.
			foreach(int id in tournoisIds)
			{
				dbTournois.Remove(id);
				debug("ID="+id);
			}

		}//purgeTournoi()
        //---------------------------------------------
		private void sendPartie()
		{
			info("Envoi du score vers le serveur :");
			// The check code ties the login to the best score.
			string key = checkCode(login,""+bestScore);
				
			String server = "http://www.wordscores.example/crocowords/sendScore.php";
				
			StringBuilder callParams = new StringBuilder();
			callParams.Append("?j=" + Uri.EscapeDataString(login)); 
			callParams.Append("&p=" + Uri.EscapeDataString(password));
			callParams.Append("&c=" + key);
			callParams.Append("&b="+bestScore);
			callParams.Append("&l=" + lang);
			callParams.Append("&o=conduit1.2.2");
				
			server = server + callParams;
				
			getURL(server);
		}//sendPartie()
        //-------------------------------------------
		private void setLastHotsyncTime()
		{

      try
      {
			PDStandardLib.PDRecordAdapter dbJoueurs = (PDStandardLib.PDRecordAdapter) this.query.OpenRecordDatabase("crWd_tblJoueurs",
				"PDDirect.PDRecordAdapter",
				PDDirectLib.EAccessModes.amReadWrite);
			
			// The last-sync record always uses unique ID 1. It is marked with Joueur "$" so
			// importLoginInfos skips it, and its time goes in the password field.
			object uniqueID = 1;
			tblJoueurs joueur = new tblJoueurs();
			joueur.Joueur = "$";
			joueur.Pseudo = "Conduite";
			DateTime heure = DateTime.Now;
			// The date and time are formatted with the machine's current culture.
			string time = heure.ToShortDateString() + " "
						+heure.ToShortTimeString();
			debug("Last Sync = "+time);
			joueur.Passwd = time;

			dbJoueurs.Write(ref uniqueID, 0, PDStandardLib.ERecordAttributes.raNone, joueur.toRaw());
      }
			catch(Exception e)
			{
				info("Exception dans setLastHotsyncTime : "+e);
			}
		
		}//setLastHotsyncTime
		//-------------
    //--------------------------------------------------------
    private StreamReader getStreamURL(String url)
    {
        debug("GET => "+url);
      
        HttpWebRequest req =
              (HttpWebRequest) HttpWebRequest.Create(url);
        // GetResponse throws a WebException on a failed request or an error status. The caller
        // must close the returned reader.
        HttpWebResponse resp= (HttpWebResponse) req.GetResponse();
        StreamReader reader = new StreamReader(resp.GetResponseStream());
        debug("Return> (stream)");

        return reader;
    }//getStreamURL() 
    //-----------------------------------
    private string getURL(String url)
    {
        debug("GET => "+url);
      
        HttpWebRequest req =
              (HttpWebRequest) HttpWebRequest.Create(url);
        HttpWebResponse resp= (HttpWebResponse) req.GetResponse();
        StreamReader reader = new StreamReader(resp.GetResponseStream());
        // The whole body is read as text before the response is closed.
        string ret = reader.ReadToEnd();
        resp.Close();

        debug("Return: "+ret);

        return ret;
    }//getURL()
    //-----------------------------------
    private String checkCode(String a, String b)
    {
        // The result is the MD5 hex of "C" plus lower-cased a plus the MD5 hex of lower-cased b,
        // keeping characters 2 to 9 upper-cased, which always gives 8 characters.
        return ( MD5("C"+a.ToLower()+MD5(b.ToLower())).Substring(2,8) ).ToUpper();
    }//checkCode()
    //--------------------
    private String MD5(String Value)
    {
    MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
    // ASCII encoding turns any non-ASCII character into '?' before hashing.
    byte[] outb = System.Text.Encoding.ASCII.GetBytes(Value);
    outb = x.ComputeHash(outb);
    string str = "";
    for(int i=0;i < outb.Length;i++)
      str += outb[i].ToString("x2").ToLower();
    return str;
    }//md5()
    //----------------
    private void debug(String str)
    {
    }//debug()
    //----------------
    private void info(String str)
    {
		// Every occurrence of a password longer than two characters is replaced with xxxx before
		// the entry reaches the HotSync log.
		if (password!=null && password.Length>2)
			str = str.Replace(password,"xxxx");

		this.pdSys.AddLogEntry("CrocoWords - "+str,ELogActivity.laAnything,false,false);

    }//info()
    //--------------
    private void warning(String str)
    {
		if (password!=null && password.Length>2)
			str = str.Replace(password,"xxxx");

		// Warnings use the warning log level and a different prefix from info.
		this.pdSys.AddLogEntry("CrocoWords:"+str,ELogActivity.laWarning,false,false);

    }//warning()
    //---------------

	}//class Worker
}//namespace
