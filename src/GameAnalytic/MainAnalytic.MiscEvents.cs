/*
 * Turns attack-button, bonus-panel, offer and quick-access events into tagged analytics messages.
 * Active attaches or detaches every handler together. Each handler clears the shared buffer
 * inherited from MessageCreatorBase, appends tokens with AddAny, invokes the send callback given
 * at construction, then clears again. MainAnalytic passes CommonSend as that callback, and
 * CommonSend reads this buffer back through the message pipeline. The tokens must therefore be
 * present when m_Send runs and removed afterwards so they do not leak into the next message.
 */
namespace GameAnalytic {
	using System;

	public partial class MainAnalytic {
		class MiscEvents : MessageCreatorBase {
			#region PRIVATE
			const string Buy = "Buy";
			const string Ammo = "Ammo";
			const string Money = "Money";
			const string Space = " ";
			const string Daily = "Daily";
			const string Success = "Success";
			const string Bad = "Bad";
			const string Skip = "Skip";
			const string Zone = "Zone = ";
			const string ATM = "ATM";
			const string WeaponShop = "WeaponShop";
			const string MiscShop = "MiscShop";
			const string Use = "Use";
			const string Percent = "%";
			const string Yes = "Yes";
			const string No = "No";

			#region ACTIONS
			/// <summary>
			/// Publishes the current buffer; every handler checks it for null, so without it the
			/// tokens are built and then discarded.
			/// </summary>
			Action m_Send;
			#endregion ACTIONS
			#endregion PRIVATE

			#region PUBLIC
			#region CONSTRUCTURS
			public MiscEvents( Action send, int cap )
				: base( cap ) {
				m_Send = send;
			}
			#endregion CONSTRUCTURS
			#region IMPROVED_METHODS
			#region NONE_STATIC
			/// <summary>
			/// Removing each handler before adding it keeps repeated Active(true) calls from
			/// subscribing twice, and Active(false) only removes; a source whose singleton reports
			/// Can as false is skipped in both directions.
			/// </summary>
			public void Active( bool state ) {
				if ( MonoSingleton<QuickAccessPanelControl>.Can ) {
					MonoSingleton<QuickAccessPanelControl>.I.Events -= OnQuickAccessEvents;
					if ( state ) {
						MonoSingleton<QuickAccessPanelControl>.I.Events += OnQuickAccessEvents;
					}
				}
				if ( MonoSingleton<BonusPanelController>.Can ) {
					MonoSingleton<BonusPanelController>.I.Events -= OnBonusPanelEvents;
					if ( state ) {
						MonoSingleton<BonusPanelController>.I.Events += OnBonusPanelEvents;
					}
				}
				if ( ControllerOfferEvents.Can ) {
					ControllerOfferEvents.I.ShowOfferEvent -= OnOffersEvents;
					if ( state ) {
						ControllerOfferEvents.I.ShowOfferEvent += OnOffersEvents;
					}
				}
				ButtonsAnalyticInit( state );
			}

			/// <summary>
			/// Calls with state false are ignored. Ids map as 0 → Character Right, 1 → Character
			/// Left, 3 → Character Left Sniper, 2 → Vehicle Right; any other id still sends the
			/// bare "Button Click Attack" tokens.
			/// </summary>
			void OnClickAttack( int id, bool state ) {
				if ( !state ) {
					return;
				}
				Clear();
				AddAny( "Button" );
				AddAny( "Click" );
				AddAny( "Attack" );
				bool isCharAtck1 = 0 == id;
				bool isCharAtck2 = 1 == id;
				bool isCharSniperAttack = 3 == id;
				bool isVehicleAttack = 2 == id;
				if ( isCharAtck1 || isCharAtck2 || isCharSniperAttack ) {
					AddAny( "Character" );
					if ( isCharAtck1 ) {
						AddAny( "Right" );
					} else if ( isCharAtck2 || isCharSniperAttack ) {
						AddAny( "Left" );
					}
					if ( isCharSniperAttack ) {
						AddAny( "Sniper" );
					}
				} else if ( isVehicleAttack ) {
					AddAny( "Vehicle" );
					AddAny( "Right" );
				}

				if ( m_Send != null ) {
					m_Send();
				}
				Clear();
			}
			#endregion NONE_STATIC


			void ButtonsAnalyticInit( bool state ) {
				UserInterfaceCallback.ClickAttack -= OnClickAttack;
				if ( state ) {
					UserInterfaceCallback.ClickAttack += OnClickAttack;
				}
			}

			/// <summary>
			/// A message type of Offer is recorded as "Fullscreen" instead of its enum name; the
			/// Ads value is appended only for Accept events.
			/// </summary>
			void OnOffersEvents( ControllerOfferEvents.Args args ) {
				Clear();
				AddAny( "Offer" );
				AddAny( args.Type );
				if ( args.MessageType == UserMessages.TypeUserMessage.Offer ) {
					AddAny( "Fullscreen" );
				} else {
					AddAny( args.MessageType );
				}
				AddAny( args.Event );
				if ( args.Event == ControllerOfferEvents.EventType.Accept ) {
					AddAny( args.Ads );
				}
				if ( m_Send != null ) {
					m_Send();
				}
				Clear();
			}

			/// <summary>
			/// The Main panel sends only on Open or Close, and its other events are cleared unsent.
			/// Other panels add Bonus or LootBox details; Open adds ConditionBuy, Buy adds
			/// currency, ads data for Ads currency, Yes/No and the count when ShowCount is set, and
			/// Close sends as is. Any other event builds tokens that the final Clear drops.
			/// </summary>
			void OnBonusPanelEvents( BonusPanelController.Args args ) {
				Clear();
				AddAny( "BonusPanel" );
				if ( args.Panel == BonusPanelController.TypePanel.Main ) {
					if ( args.Event == BonusPanelController.EventType.Open || args.Event == BonusPanelController.EventType.Close ) {
						AddAny( args.Panel );
						AddAny( args.Event );
						if ( m_Send != null ) {
							m_Send();
						}
					}
				} else {
					AddAny( args.Panel );
					AddAny( args.Event );
					if ( args.Panel == BonusPanelController.TypePanel.Bonus ) {
						AddAny( args.Bonus );
					} else if ( args.Panel == BonusPanelController.TypePanel.LootBox ) {
						AddAny( args.LootBox );
					}
					if ( args.Event == BonusPanelController.EventType.Open ) {
						AddAny( args.ConditionBuy );
						if ( m_Send != null ) {
							m_Send();
						}
					} else if ( args.Event == BonusPanelController.EventType.Buy ) {
						AddAny( args.Currency );
						if ( args.Currency == BonusPanelController.CurrencyBonusType.Ads ) {
							AddAny( args.Ads );
						}
						AddAny( args.Buy ? Yes : No );
						if ( args.ShowCount ) {
							AddAny( args.Count );
						}
						if ( m_Send != null ) {
							m_Send();
						}
					}
					if ( args.Event == BonusPanelController.EventType.Close ) {
						if ( m_Send != null ) {
							m_Send();
						}
					}
				}
				Clear();
			}

			/// <summary>
			/// Only Use events are recorded; AdsResult is appended only when the use result is Ads.
			/// </summary>
			void OnQuickAccessEvents( QuickAccessPanelControl.Args args ) {
				if ( args.EventType == QuickAccessPanelControl.EventType.Use ) {
					Clear();
					AddAny( "QuickAccessPanel" );
					AddAny( args.BonusType.ToString() );
					AddAny( Use );
					AddAny( args.Use ? Yes : No );
					AddAny( args.UseResult.ToString() );
					if ( args.UseResult == QuickAccessPanelControl.UseResult.Ads ) {
						AddAny( args.AdsResult.ToString() );
					}

					if ( m_Send != null ) {
						m_Send();
					}
					Clear();
				}
			}
			#endregion IMPROVED_METHODS

			#region SPECIFIC_METHODS
			#region NONE_STATIC
			void OnDailyBuyEvent( string id, int index ) {
				Clear();
				AddAny( Buy );
				AddAny( Daily );
				AddAny( id );
				if ( m_Send != null ) {
					m_Send();
				}
				Clear();
			}
			#endregion NONE_STATIC
			#endregion SPECIFIC_METHODS
			#endregion PUBLIC
		}
	}
}
