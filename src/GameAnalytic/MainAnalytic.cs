/*
 * Builds analytics messages for general game events and for mission and cutscene events, then
 * pushes them to UserAnalytics. All state is static and set up once: Awake runs Init, which
 * creates the shared builders and registers MiscEvents in the message pipeline. Start activates
 * MiscEvents, and OnDestroy deactivates it and clears the builders. Every send goes through
 * GetSendMessage, which concatenates each pipeline member's untagged text into m_CommonMsg.
 * Mission sends always pass through AddError, because IsMission returns false.
 */
namespace GameAnalytic {
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public partial class MainAnalytic : MonoBehaviour {
		#region PRIVATE

		#region STATIC
		static Dictionary<Type, string> m_BindTypeCutsceneWithMessage = null;

		/// <summary>
		/// Builders whose text is combined, in list order, into every outgoing message; Init adds
		/// MiscEvents as its entry.
		/// </summary>
		static List<IGetMessage> m_MessagePipeline = new List<IGetMessage>( 10 );

		#region m_MiscEvent

		static MiscEvents m_MiscEvent = null;
		#endregion m_MiscEvent


		#region m_CommonMsg,m_TempMsg 
		static MessageCreatorBase m_TempMsg = null;
		static MessageCreatorBase m_CommonMsg = null;
		#endregion m_CommonMsg,m_TempMsg


		#region m_CombineForMission
		static MissionMessages m_CombineForMission = null;
		#endregion m_CombineForMission

		const string daily = "Daily";
		const string story = "Story";
		const string undefined = "Undefined";
		const int DefCapBranch = 100;
		#endregion STATIC


		#region NONE_STATIC
		/// <summary>
		/// Static flag that stops a second instance from rebuilding the static builders or adding
		/// MiscEvents to the pipeline again; it is never reset, not even in OnDestroy.
		/// </summary>
		static bool m_IsInit = false;

		[SerializeField]
		bool m_GameTimeAdd = true;

		void Init() {
			if ( m_IsInit ) {
				return;
			}
			m_IsInit = true;
			m_TempMsg = new TaskMessages( 300 );
			m_CommonMsg = new TaskMessages( 300 );
			m_MiscEvent = new MiscEvents( CommonSend, 200 );
			CreatePipeline();
		}

		static void FullClear() {
			m_TempMsg.Clear();
			m_CommonMsg.Clear();
			m_MiscEvent.Clear();
		}

		void CreatePipeline() {
			m_MessagePipeline.Add( m_MiscEvent );
		}

		/// <summary>
		/// Removing before adding keeps repeated calls from doubling the static subscriptions.
		/// </summary>
		static void GlobalEventsInit( bool state ) {
			GlobalMissionEvents.CutsceneEvent -= OnCutsceneEvent;
			GlobalMissionEvents.MissionEvent -= OnMissionEvent;
			if ( state ) {
				GlobalMissionEvents.CutsceneEvent += OnCutsceneEvent;
				GlobalMissionEvents.MissionEvent += OnMissionEvent;
			}
		}
		#endregion NONE_STATIC
		#endregion PRIVATE

		#region CUTSCENE

		#region PRIVATE
		#region STATIC
		/// <summary>
		/// Skip-time bounds in seconds; m_CutsceneSkipPeriods uses them to label how long a
		/// cutscene ran before it was skipped.
		/// </summary>
		static readonly float[] CutsceneSkipTimers = new float[] {
			2f, 5f, 10f, 20f, 30f, 40f, 50f, 60f
		};
		static ImprovedPeriods m_CutsceneSkipPeriods = null;
		static float m_CutsceneTime = 0.0f;

		/// <summary>
		/// The periods object is created only once, while the type-to-message map is fetched again
		/// on each call.
		/// </summary>
		static void InitCutscene() {
			m_BindTypeCutsceneWithMessage = CutsceneData.Get();

			if ( m_CutsceneSkipPeriods == null ) {
				m_CutsceneSkipPeriods = new ImprovedPeriods( CutsceneSkipTimers );
			}
		}

		/// <summary>
		/// Begin stores Time.time and Skip measures from the last Begin: Begin at 12.0 and Skip at
		/// 19.5 give 7.5 seconds, which is turned into a period label. Other events send no period,
		/// and cutscene types missing from the map or mapped to an empty name are dropped before
		/// anything is built.
		/// </summary>
		static void OnCutsceneEvent( GlobalMissionEvents.CutsceneArgs args ) {
			string nameMessage = null;
			string skipPeriod = null;
			if ( args.Event == GlobalMissionEvents.TypeCutsceneEvent.Begin ) {
				m_CutsceneTime = Time.time;
			} else if ( args.Event == GlobalMissionEvents.TypeCutsceneEvent.Skip ) {
				float skipTime = Time.time - m_CutsceneTime;
				skipPeriod = m_CutsceneSkipPeriods.GetStringByValue( skipTime );
			}
			if ( !m_BindTypeCutsceneWithMessage.TryGetValue( args.Type, out nameMessage ) ) {
				nameMessage = null;
			}
			if ( string.IsNullOrEmpty( nameMessage ) ) {
				return;
			}
			m_CombineForMission.Temp.Clear();
			m_CombineForMission.AddAnyTemp( args.Event.ToString() + "Cutscene" );
			m_CombineForMission.AddAnyTemp( nameMessage );
			m_CombineForMission.AddAnyTemp( skipPeriod );
			MissionSend();
		}
		#endregion STATIC
		#endregion PRIVATE
		#endregion CUTSCENE


		#region MISSION
		#region STATIC
		/// <summary>
		/// None events are ignored. For Multi, empty entries are skipped and counted down from the
		/// list length, so ["a", "", "b"] adds two messages. If none remain, including for an empty
		/// list, the staged messages are cleared and an error is logged. Only SimpleEvent sends at
		/// once; otherwise the messages stay staged until the next AdditionalClear.
		/// </summary>
		static void OnMissionEvent( GlobalMissionEvents.MissionArgs args ) {
			if ( args.Event == GlobalMissionEvents.TypeMissionEvent.None ) {
				return;
			}
			m_CombineForMission.AdditionalClear();
			if ( args.TypeMessage == GlobalMissionEvents.TypeMessage.Single ) {
				m_CombineForMission.AddMessage( args.Message );
			} else if ( args.TypeMessage == GlobalMissionEvents.TypeMessage.Multi ) {
				List<string> msgs = args.Messages;
				int len = msgs.Count;
				string msg;
				int MaxLen = len;
				for ( int i = 0; i < len; ++i ) {
					msg = msgs[ i ];
					if ( string.IsNullOrEmpty( msg ) ) {
						--MaxLen;
						continue;
					} 
					m_CombineForMission.AddMessage( msg );
				}
				if ( MaxLen == 0 ) {
					m_CombineForMission.AdditionalClear();
					Debug.LogError( "Зачем отправляешь пустые события" );
					return;
				}
			}
			if ( args.Event == GlobalMissionEvents.TypeMissionEvent.SimpleEvent ) {
				MissionSend();
			}
		}
		#endregion STATIC
		#endregion MISSION


		#region PUBLIC
		#region MONO_BEHAVIOUR
		void Awake() {
			Init();
		}

		void Start() {
			m_MiscEvent.Active( true );
		}

		void OnDestroy() {
			m_MiscEvent.Active( false );
			FullClear();
		}
		#endregion MONO_BEHAVIOUR

		#region STATIC
		public static void ActiveOutOfAmmo( bool state ) {
		}
		#endregion STATIC

		#region NONE_STATIC
		void WeaponDataInit( bool state ) {
		}
		#endregion NONE_STATIC
		#endregion PUBLIC


		#region AMMO
		#region STATIC


		#endregion STATIC


		#region NONE_STATIC
		#endregion NONE_STATIC
		#endregion AMMO






		#region SEND
		#region STATIC
		static bool IsMission {
			get {
				return false;
			}
		}

		static void CommonSend() {
			SendAnalyticMessage( GetSendMessage() );
		}

		/// <summary>
		/// The message is built before the mission builder is cleared, so the clearing cannot empty
		/// what is sent.
		/// </summary>
		static void MissionSend() {
			bool isError = !IsMission;
			string msg = GetSendMessage();
			if ( isError ) {
				msg = AddError( msg );
			}
			m_CombineForMission.Temp.Clear();
			m_CombineForMission.AdditionalClear();
			SendAnalyticMessage( msg );
		}

		static string GetSendMessage() {
			int len = m_MessagePipeline.Count;
			for ( int i = 0; i < len; ++i ) {
				m_CommonMsg.AddAnyWithoutTag( m_MessagePipeline[ i ].ToString( false ) );
			}
			return m_CommonMsg.ToString( true );
		}

		static void SendAnalyticMessage( string msg ) {
			UserAnalytics.PushMessageSent( msg );
		}

		/// <summary>
		/// Places an already built message after an "ERROR" token, reusing m_TempMsg, which is
		/// cleared first so an earlier wrapper does not remain.
		/// </summary>
		static string AddError( string str ) {
			m_TempMsg.Clear();
			m_TempMsg.AddAny( "ERROR" );
			m_TempMsg.AddAnyWithoutTag( str );
			return m_TempMsg.ToString( true );
		}

		static void Send() {
			SendAnalyticMessage( GetSendMessage() );
		}
		#endregion STATIC
		#endregion SEND
	}
}
