/*
 * Runs a timed special offer. After the player loads or levels up, it waits until no windows are
 * open, then starts the first configured OfferType whose purchase-sum range and start level match.
 * Two static timestamps drive the state: offertime is when the running offer ends, and timeout is
 * when the cooldown after it ends. The active property reads both, together with the chosen Offer.
 * Update polls on a short timer to expire the offer and push the remaining time to the main
 * interface. Both stamps are saved and loaded with player data under the "offers" key.
 */
using UnityEngine;
using Prime31;
using Mimenia.SDK.Tools;
using Mimenia.SDK.GUI;
using System.Collections;
using System.Collections.Generic;


namespace Mimenia.SDK.IAP {

	/// <summary>
	/// One configurable offer: the bundle sold (_tag), the bundle it is priced against (_baseTag),
	/// a minimum level and an optional range on the player's purchase sum.
	/// </summary>
	[System.Serializable]
	public class OfferType {
        public string _tag;
        public string _baseTag;
		public int LevelStart;
	
		public bool CheckPays;
		public int minPays;
		public int maxPays;

		public int offerTime = 3600; // время, в теч которого показываеться очень предлагаем
		public long Cooldown = 43200; // время, в течении которого новое очень предложаем покажеться сново 12 часов
		public VirtualGood myGood {

			get {

				return BankBundles.getByTag(_tag);
			}



		}
		public VirtualGood baseGood {

			get {

				return BankBundles.getByTag(_baseTag);
			}
		
		}
		/// <summary>
		/// Percent discount of myGood against baseGood, rounded to an integer: a price of 3 against
		/// a base of 4 gives 100 - 75 = 25.
		/// </summary>
		public int sale {

			get {


                return Mathf.RoundToInt(100 - (float)myGood._price / (float)baseGood._price * 100);
			}

		}
	}

	public class SpecialOffers : MonoBehaviour {


        

        /// <summary>
        /// Absolute Clocks.time stamps, -1 when unset. They are static, so every SpecialOffers
        /// instance shares them.
        /// </summary>
        public static long timeout = -1, offertime = -1;
        



	
		private OfferType Offer;

		/// <summary>
		/// Seconds left until Update next does work; Update subtracts frame time while it is
		/// positive.
		/// </summary>
		private float _tm = -1f;
	
		public List<OfferType> offers = new List<OfferType>();

		/// <summary>
		/// Subscribes to load, level-up, purchase and save events and to the main interface's offer
		/// button; OnDestroy removes these again.
		/// </summary>
		void Start() {
            

            Player.OnLoaded += OnPlayerLoad;
            Player.OnLevelUp += LevelUp;
            Mimenia.SDK.Items.PlayerItems.OnGlobalPurchased += OnGlobalPurchased;
            PlayerData.SerializationSubscribe<JsonObject>("offers", Save, Load);
            UIMainInterface.MainInterface.SpecialOfferButton.onClick.AddListener(ShowOffer);

            ReFreshUI();

		}
        void OnDestroy() {
            
            Player.OnLevelUp -= LevelUp;
            Player.OnLoaded -= OnPlayerLoad;
            Mimenia.SDK.Items.PlayerItems.OnGlobalPurchased -= OnGlobalPurchased;
            UIMainInterface.MainInterface.SpecialOfferButton.onClick.RemoveAllListeners();
        }
        /// <summary>
        /// Buying the offered bundle ends the offer at once and starts its cooldown.
        /// </summary>
        void OnGlobalPurchased(VirtualGood pGood) {

            if (active && pGood.Equals(Offer.myGood)) {

                StopOffer();
            }


        }
	
		void OnPlayerLoad(Player pPlayer, bool pIsFirstLoad) {
			StartCoroutine(DelayedCheck(pPlayer, 15));
		}

	

		/// <summary>
		/// Stops any pending check from OnPlayerLoad or an earlier level-up before scheduling a new
		/// one, so only one delayed check is waiting.
		/// </summary>
		public void LevelUp(Player pPlayer) {
			StopAllCoroutines();
			StartCoroutine(DelayedCheck(pPlayer, 25));
		}
	
		/// <summary>
		/// Waits the delay, then waits until no window is open. Each time windows close it waits
		/// another 1.5 seconds and checks again, so a window opened right after is also waited out
		/// before offers are evaluated.
		/// </summary>
		IEnumerator DelayedCheck(Player pPlayer, float initialDelay) {
			yield return new WaitForSeconds(initialDelay);
			while (GUIManager.Instanse.AnyWindowsOpened(false, true)) {
				while (GUIManager.Instanse.AnyWindowsOpened(false, true)) {
					yield return null;
				}
				yield return new WaitForSeconds(1.5f);
			}
			RefreshOffers(pPlayer.IsCurrent());
		}
	
		/// <summary>
		/// Opens the offer window for the running offer; with no active offer it only resyncs the
		/// button.
		/// </summary>
		void ShowOffer() {
			if (active) {
				
				Mimenia.SDK.GUI.GUIManager.Instanse.GetWindow<UISuperOfferInterface>().Show(Offer);
			} else {
				ReFreshUI();
			}
		}
	
		/// <summary>
		/// While an offer is active, every half second it either expires the offer or shows the
		/// remaining time. Otherwise, while timeout is positive, it calls RefreshOffers every 2
		/// seconds, which starts an offer once the cooldown has passed. With nothing pending it
		/// waits 1000 seconds.
		/// </summary>
		void Update() {
			if (_tm > 0) {
				_tm -= Time.deltaTime;
			} else if (active) {
				_tm = 0.5f;
				if (offertime <= Clocks.time) {
					StopOffer();
				} else {
					UIMainInterface.MainInterface.UpdateOfferTime( offertime - Clocks.time);
				}
			} else if (timeout > 0) {
				_tm = 2;
				RefreshOffers(Player.Current.IsCurrent());
			} else if (timeout > Clocks.time) {
				_tm = Clocks.time - timeout;
			} else {
				_tm = 1000;
			}
		}
		

		/// <summary>
		/// Sets the cooldown end to now plus the offer's Cooldown: ending at time 5000 with the
		/// default 43200 gives timeout 48200. The button is reset even when no offer was set.
		/// </summary>
		void StopOffer() {
			if (Offer != null) {
				offertime = -1;
				timeout = Clocks.time + Offer.Cooldown;
				Offer = null;
			}
			ReFreshUI();
            UIMainInterface.MainInterface.RefreshOfferButton(false,1);
			_tm = 0.5f;
		}
		
		/// <summary>
		/// Acts only once the cooldown has passed, while no offer runs and pIsOn holds. It scans
		/// offers in list order and starts the first one whose LevelStart is at most the player's
		/// level and, if CheckPays is set, whose minPays..maxPays contains BuySum. For example,
		/// with BuySum 0 an offer with minPays 1 is skipped.
		/// </summary>
		void RefreshOffers(bool pIsOn) {
			if (timeout < Clocks.time &&
			    !active && pIsOn) {
				int sum = Mimenia.SDK.IAP.BankBundles.BuySum;
				int lvl = Mimenia.SDK.Player.Current.level;
			
				// Offer doubles as the loop cursor and is null unless a match breaks the loop, so
				// no match leaves no offer.
				Offer = null;
				for (int i=0; i<offers.Count; i++) {
					Offer = offers[i];
                    if(Offer  != null)
					if (Offer.CheckPays) {
						if (sum < Offer.minPays) {
							Offer = null;
							continue;
						}
						if (sum > Offer.maxPays) {
							Offer = null;
							continue;
						}
					}
                    if (Offer != null && Offer.LevelStart > lvl)
                    {
						Offer = null;
                    }
                    else if (Offer != null && timeout > 0 && Offer.Cooldown + Clocks.time < timeout)
                    {
						Offer = null;
                    }

                    else if(Offer != null) break;
				}
				if (Offer != null)
					StartOffer(Offer);
			}
            ReFreshUI();
			_tm = 0.5f;
		}
		
		/// <summary>
		/// An end time still in the future, such as one restored by Load, is kept; otherwise the
		/// offer runs offerTime from now. Setting timeout to -1 marks that no cooldown is running.
		/// </summary>
		void StartOffer(OfferType pOffer) {
			if (offertime < Clocks.time) {
				offertime = Clocks.time + pOffer.offerTime;
			}
			timeout = -1;
			ReFreshUI();
		}
		
		void ReFreshUI() {
			if (active) {
                UIMainInterface.MainInterface.RefreshOfferButton(active && Player.Current.IsCurrent(), Offer.sale);
			} else {
                UIMainInterface.MainInterface.RefreshOfferButton(false, 0);
			}
		}
	
		/// <summary>
		/// Active means an offer is chosen, its end time has not passed and no cooldown is running.
		/// </summary>
		bool active {
			get {
				if (Offer == null) return false;
				if (offertime < Clocks.time) return false;
				if (timeout > Clocks.time) return false;
				return true;
			}
		}

		/// <summary>
		/// Writes only positive stamps, under "to" and "ot"; returns null for a player that is not
		/// current.
		/// </summary>
		JsonObject Save(Player pPlayer) {
			JsonObject data = null;
			if (pPlayer.IsCurrent()) {
				data = new JsonObject();
				if (timeout > 0) {
					data.Add("to", timeout);
				}
				if (offertime > 0) {
					data.Add("ot", offertime);
				}
			}
			return data;
		}


		/// <summary>
		/// Missing data or keys reset the stamps to -1. Offers are then re-evaluated at once, and
		/// StartOffer keeps a saved future offertime.
		/// </summary>
		void Load(Player pPlayer, JsonObject _data) {
			if (pPlayer.IsCurrent()) {
				if (_data == null) {
					offertime = -1;
					timeout = -1;
				} else {
					if (_data.ContainsKey("ot")) {
						offertime = JSONHelper.Get<long>(_data, "ot", 0);
					} else {
						offertime = -1;
					}
					if (_data.ContainsKey("to")) {
						timeout = JSONHelper.Get<long>(_data, "to", 0);
					} else {
						timeout = -1;
					}
				}
				RefreshOffers(true);
			}
		}
	}
}
