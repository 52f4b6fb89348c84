/*
 * Loads the catalogue of extras from Extras.xml into a lazily created singleton and tracks each
 * extra's state as 0 unbought, 1 bought or 2 active in a dictionary keyed by extraId. ProcessStore
 * is polled repeatedly. It drives the platform in-app purchase dialog through a price query and
 * then a ticket query, copies prices onto the extras and updates states from ticket validity.
 * purchaseExtra either unlocks a free extra at once or starts a purchase, which sends polling back
 * to the price stage. DataToString and ParseLines write and read the states as key:value lines,
 * and ParseLines replaces the singleton.
 */
using PenguinPanic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Services;
using Sce.PlayStation.HighLevel.GameEngine2D;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using RalveBex.Framework;
using RalveBex.Game.DataModel;
using RalveBex.Game.Puzzle.Levels;

namespace PenguinPanic
{	
	public class DmExtra {
		/// <summary>
		/// Static, so a fresh DmExtra built by ParseLines reuses the same dialog instead of
		/// creating another.
		/// </summary>
		public static InAppPurchaseDialog appPurchaseDlg = null;
		static DmExtra inst = null;
		public static string PARAM_EXTRA = "Extra";
		public static DmExtra Instance {
            get { 
				if (inst == null) {
					inst = new DmExtra();
				}
				return inst; 
			}
        }
		
		/// <summary>
		/// Polling flags read by ProcessStore. storeRequested means a price query or purchase is
		/// pending. ticketRequested means the ticket query was issued. storeProcessed means ticket
		/// results were applied. storeDown means the dialog last ended with a non-OK result.
		/// </summary>
		private bool storeProcessed = false;
		private bool storeRequested = false;
		private bool ticketRequested = false;
		private bool storeDown = false;
		
        public const int EXTRA_UNBOUGHT=0;
        public const int EXTRA_BOUGHT=1;
        public const int EXTRA_ACTIVE=2;
		
		public const string TYPE_MAPPACK="MapPack";
		public const string TYPE_WEARABLE="Wearable";
		
		public RealExtra[] extrasData;
		
		/// <summary>
		/// Both dictionaries are keyed by extraId, so Add in init throws if Extras.xml lists the
		/// same extraId twice.
		/// </summary>
		Dictionary<string, RealExtra> unlockableData = new Dictionary<string, RealExtra>();
        Dictionary<string, int> unlockables = new Dictionary<string, int>();
		
		private DmExtra() {
			init();
		}
		
		private void init() {
			if(appPurchaseDlg == null)
				appPurchaseDlg = new InAppPurchaseDialog();
			
			if (extrasData == null) {
				FileStream f = File.OpenRead ("/Application/Resources/DataModel/Extras.xml");
				XmlSerializer xml = new XmlSerializer (typeof (RawExtraCollection));
				RawExtraCollection levels = (RawExtraCollection)xml.Deserialize (f);
				f.Close ();
				
				extrasData = new RealExtra [levels.RawExtra.Length];
				for (int i = 0; i < levels.RawExtra.Length; i++) {
					RawExtra le = (RawExtra)levels.RawExtra [i];
					RealExtra le2 = new RealExtra ();
					// The circus map pack starts as bought whatever its XML default says, and
					// ProcessStore and ParseLines keep it bought as well.
					if(le.extraId.Equals("EXTRA_MAPPACK_CIRCUS")){
						le2.defaultStatus = 1;
					}else{
						le2.defaultStatus = le.defaultStatus;
					}
					le2.extraData = le.extraData;
					le2.extraId = le.extraId;
					le2.extraType = le.extraType;
					le2.internalId = le.internalId;
					le2.psmId = le.psmId;
					extrasData [i] = le2;
				}
			}
			
			unlockables.Clear();
			foreach (RealExtra le in extrasData) {
				unlockables.Add(le.extraId, le.defaultStatus);
				unlockableData.Add (le.extraId, le);
			}

		}
		
		public bool IsStoreDown() {
			return storeDown;
		}
		
		public bool IsStoreProcessed() {
			return storeProcessed;
		}
		
		public void ResetStoreProcessing() {
			storeProcessed = false;
			storeRequested = false;
			ticketRequested = false;
			storeDown = false;
		}
		
		// returns if store processed
		public bool ProcessStore() {
			// Once any query has been issued, a dialog that is no longer running with a non-OK
			// result marks the store down and ends this poll with true.
			if(storeRequested || ticketRequested) {	
				if(appPurchaseDlg.State != Sce.PlayStation.Core.Environment.CommonDialogState.Running) {
					if(appPurchaseDlg.Result != Sce.PlayStation.Core.Environment.CommonDialogResult.OK) {
						storeDown = true;
						return true;
					} else {
						storeDown = false;
					}
				}
			}
			
			if(ticketRequested) {
				if(appPurchaseDlg.State == Sce.PlayStation.Core.Environment.CommonDialogState.Finished) {
					bool pref = false;
					// Matches each returned product to the extra with the same psmId. A valid
					// ticket lifts only an unbought extra to bought, so an active choice is kept.
					// An invalid ticket clears ownership unless the extra is the circus pack.
					foreach (InAppPurchaseProduct product in appPurchaseDlg.ProductList) {
						foreach(RealExtra le in extrasData) {
							if(product.Label.Equals(le.psmId)) {
						        if (appPurchaseDlg.IsTicketInfoComplete) {
						            if (product.IsTicketValid) {
										if (unlockables[le.extraId] == EXTRA_UNBOUGHT) {
											pref = true;
											unlockables[le.extraId] = EXTRA_BOUGHT;
										}
						            } else {
										if(le.extraId.Equals("EXTRA_MAPPACK_CIRCUS")){
											unlockables[le.extraId] = EXTRA_BOUGHT;
						            	}else{
											unlockables[le.extraId] = EXTRA_UNBOUGHT;
										}
						            }
						        }
								break;
							}
						}
					}
					
					// Saves only when at least one extra became newly bought.
					if(pref)
						DmPlayer.instance.saveData();
					
					storeProcessed = true;
					return true;
				}
			} else if(storeRequested) {
				// Price stage: copies product prices onto matching extras, then issues the ticket
				// query. It returns true while storeProcessed is still false, so IsStoreProcessed,
				// not the return value, tells whether ticket results are in.
				if (appPurchaseDlg.State == Sce.PlayStation.Core.Environment.CommonDialogState.Finished) {
					foreach (InAppPurchaseProduct product in appPurchaseDlg.ProductList) {
						foreach(RealExtra le in extrasData) {
							if(product.Label.Equals(le.psmId)) {
						        le.price = product.Price;
								break;
							}
						}
					}
					appPurchaseDlg.GetTicketInfo();
					
					ticketRequested = true;
					return true;
				}
			} else {
				// First call: only extras with a non-empty psmId are queried, because an empty one
				// marks a free extra that never goes through the store.
				List<string> products = new List<string>();
				foreach(RealExtra le in extrasData) {
					if(!le.psmId.Equals(""))
						products.Add(le.psmId);
				}
				
				appPurchaseDlg.GetProductInfo(products.ToArray());
				storeRequested = true;
			}
			return false;
		}

		
		/// <summary>
		/// A free extra (empty psmId) becomes bought immediately. Otherwise the purchase dialog
		/// opens and polling restarts at the price stage, so prices and tickets are read again once
		/// it finishes. An unknown id does nothing.
		/// </summary>
		public void purchaseExtra(string extraId) {
			foreach(RealExtra le in extrasData) {
				if(le.extraId.Equals(extraId)) {
					if(le.psmId.Equals("")) {
						unlockables[extraId] = EXTRA_BOUGHT;
					} else {
                        appPurchaseDlg.Purchase(le.psmId);
						storeProcessed = false;
						storeRequested = true;
						ticketRequested = false;
					}
                    break;
				}
			}
		}
		
		/// <summary>
		/// Returns the first active extra's internalId as text, or null when none is active.
		/// </summary>
		public string getEnabledExtraId() {
			foreach (string eId in unlockables.Keys) {
				if (unlockables[eId] == EXTRA_ACTIVE)
					return ""+unlockableData[eId].internalId;
			}
			return null;
		}
		
		public string getEnabledExtraData() {
			foreach (string eId in unlockables.Keys) {
				if (unlockables[eId] == EXTRA_ACTIVE)
					return unlockableData[eId].extraData;
			}
			return null;
		}
		
		/// <summary>
		/// Toggles between bought and active and leaves unbought untouched, then demotes every
		/// other active extra to bought. Example: A active and B bought; toggling B gives B active
		/// and A bought.
		/// </summary>
		public void toggleActivateExtra(string extraId) {
			if (unlockables[extraId] == EXTRA_ACTIVE) {
				unlockables[extraId] = EXTRA_BOUGHT;
			} else if (unlockables[extraId] == EXTRA_BOUGHT) {
				unlockables [extraId] = EXTRA_ACTIVE;
			}
			
			// Loops over a copy of the keys so that values can be written during the loop.
			foreach (string eId in new List<string>(unlockables.Keys)) {
				if (eId != extraId) {
					if (unlockables [eId] == EXTRA_ACTIVE) {
						unlockables [eId] = EXTRA_BOUGHT;
					}
				}
			}
		}
		
		public void resetExtras() {
			List<string> list = new List<string>(unlockables.Keys);
			foreach (string e in list) {
				if (unlockables [e] == EXTRA_ACTIVE) {
					unlockables [e] = EXTRA_BOUGHT;
				}
			}
		}
		
		/// <summary>
		/// Returns null when no extra has that internalId.
		/// </summary>
		public string getExtraIdFromInternalId(int internalId) {
			foreach (RealExtra le in extrasData) {
				if (le.internalId.Equals(internalId)) {
					return le.extraId;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for an id that is not in the
		/// catalogue.
		/// </summary>
		public bool isExtraPurchased(string extraId) {
			return unlockables[extraId]!=EXTRA_UNBOUGHT;
		}
		
		public bool isExtraActive(string extraId) {
			return unlockables[extraId]==EXTRA_ACTIVE;
		}
		
		/// <summary>
		/// Writes a block of the form Extra{, then one key:value line per extra such as EXTRA_A:1,
		/// then }, which ParseLines reads back.
		/// </summary>
		public void DataToString(StringBuilder sb) {
			sb.AppendLine(PARAM_EXTRA + "{");
			foreach(KeyValuePair<string, int> pair in unlockables) {
				sb.AppendLine(pair.Key + ":" + pair.Value);
			}
			sb.AppendLine("}");
		}
		
		/// <summary>
		/// Builds a new instance from the XML defaults, then overrides states from lines that have
		/// exactly one colon. Unknown keys and the block's brace lines are skipped, and a
		/// non-numeric value makes int.Parse throw. Example: EXTRA_A:2 makes EXTRA_A active.
		/// </summary>
		public static void ParseLines(List<string> nodeLines) {
			DmExtra de = new DmExtra();
			foreach(string s in nodeLines) {
				if(s.Split(':').Length==2) {
					string key = s.Split(':')[0], value = s.Split(':')[1];
					if(de.unlockables.ContainsKey(key)) {
						if(key.Equals("EXTRA_MAPPACK_CIRCUS")){
							de.unlockables[key] = EXTRA_BOUGHT;
						}else{
							de.unlockables[key] = int.Parse(value);
						}
					}
				}
			}
			inst = de;
		}
    }
}
