/*
 * Acts as a static hub between givers and the giver UI. It records which giver the player entered
 * and passes that giver's info to Entered, which Start binds to SOLTAZOQuestGiverUI.Show. It also
 * rebroadcasts every giver's Change and the show/hide toggles to all givers. The Exit/Enter state
 * lets only one giver be entered until AcceptMission or CancelMission sets it back to Exit.
 */
using System;
using UnityEngine;
using SOLTAZO;

namespace SOLTAZO
{
	public class SOLTAZOQuestGiverControl : MonoBehaviour
	{
        static SOLTAZOQuestGiver questGiver;
        static SOLTAZOQuestGiverControlState state = SOLTAZOQuestGiverControlState.Exit;

		//выключающий все QuestGiver`ы
		public static event Action<bool> OffViewAllQuestGivers;
		/// <summary>
		/// входит в зону QuestGiver и подписавшиеся на это событие обрабатывают полученную информацию
		/// </summary>
		public static event Action<SOLTAZOQuestGiverInfo> Entered;
		/// <summary>
		/// меняет состояние на конкретном квесте гивере
		/// </summary>
		public static event Action<SOLTAZOQuestGiverInfo> Change;
		
		/// <summary>
		/// Static events and fields outlive this object. Clearing them drops subscribers from
		/// destroyed objects, and the next instance starts again at Exit.
		/// </summary>
		void OnDestroy() 
		{
			Change = null;
			Entered = null;
			questGiver = null;
			OffViewAllQuestGivers = null;
			state = SOLTAZOQuestGiverControlState.Exit;
		}		
		
		void Start() {
            if (SOLTAZOQuestGiverUI.Can) {
                // Resetting Entered first means Show is never subscribed twice when a new instance
                // starts.
                Entered = null;
                Entered += SOLTAZOQuestGiverUI.I.Show;
            }
		}
		//Передать информацию о QuestGiver`e в котором мы сейчас находимся
		public static bool GetCurrentQuestGiverInfo(ref SOLTAZOQuestGiverInfo info) {
			if (questGiver != null) {
				info = questGiver.Info;
				return true;
			}
			return false;
		}
		//нажата кнопка принять задание.
		public static void AcceptMission() {
            // Going back to Exit lets a later Enter pick a giver again. questGiver must already
            // have been set by an earlier Enter.
            state = SOLTAZOQuestGiverControlState.Exit;
            questGiver.StartMission();
			if (OffViewAllQuestGivers != null)
				OffViewAllQuestGivers(false);//выключить все QuestGivers
		}
		//нажата кнопка отменить задание
		public static void CancelMission() {
            state = SOLTAZOQuestGiverControlState.Exit;
            if (OffViewAllQuestGivers != null)
				OffViewAllQuestGivers(true);//включить все QuestGivers
		}
		//пропустить задание
		public static void SkipMission() {
			// Unlike Accept and Cancel, this leaves state unchanged.
			SOLTAZOMissionControl.CancelMission();
			if (OffViewAllQuestGivers != null)
				OffViewAllQuestGivers(true);//включить все QuestGivers
		}
		//рестарт задания
		public static void RestartMission() {            
            if (OffViewAllQuestGivers != null)
				OffViewAllQuestGivers(false);//выключить все QuestGivers
		}
		/// <summary>
		/// While in Enter, further entries are ignored, so the panel stays on the first giver until
		/// accept or cancel.
		/// </summary>
		public static void Enter(SOLTAZOQuestGiver quester) {
            switch (state) {
                case SOLTAZOQuestGiverControlState.Exit:
                    state = SOLTAZOQuestGiverControlState.Enter;
                    questGiver = quester;//если провалили миссию раньше, то было бы плохо. Но мы пока будем два раза создавать эту ссылку
			        if (Entered != null)
				        Entered(quester.Info);
                    break;
                case SOLTAZOQuestGiverControlState.Enter:
                    break;
            }            
		}
		//если что-то поменялось в инфо какого нибудь QuestGiver`a, то "звать" этот эвент
		public static void OnChange(SOLTAZOQuestGiver quester) {
			if (Change != null)
				Change(quester.Info);
		}
	}
}
