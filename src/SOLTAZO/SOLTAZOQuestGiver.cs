/*
 * Drives one mission-giving character through a state machine: every write to State stores the
 * value in info, runs InnerChange to act on it, then raises Change, which Start wires to
 * SOLTAZOQuestGiverControl.OnChange so every giver hears of it. Start sets Init, which reads the
 * saved completion ticks for this ID and either fetches a new mission at once or runs WaitDelay
 * for the rest of the cooldown. Accepting leads to MissionStart, which hands the mission to
 * SOLTAZOMissionControl and subscribes to its outcome events. Completion records a fresh timestamp
 * and restarts the wait, while failure or cancel returns to Ready.
 */
using System;
using SOLTAZO;
using UnityEngine;

namespace SOLTAZO
{
	public class SOLTAZOQuestGiver : MonoBehaviour
	{
		public SOLTAZOQuestGiverInfo Info { get { return info; } }
		//Transform которая включает квест гивера
		IContactEnter View;
		[NonSerialized]
		public Transform TF;
		//Запрограммированное событие которое вызывается когда QuestGiver поменял своё состояние
		public event Action<SOLTAZOQuestGiver> Change;
	#region Serialize Info
		[SerializeField]
		SOLTAZOQuestGiverInfo info; 
		//Состояние этого QuestGiver`a
		SOLTAZOQuestGiverState State {
			set {
				info.State = value;
				InnerChange();
				if (Change != null)
					Change(this);
			}
		}
	#endregion Serialize Info
		/// <summary>
		/// Holds the running WaitDelay coroutine so StopDelay can cancel it. It is null whenever no
		/// cooldown is counting.
		/// </summary>
		Coroutine cor;							//Ссылка на корутину для задержки
	#region Service		
		//Метод для начала миссии
		public void StartMission() {
			State = SOLTAZOQuestGiverState.MissionStart;
		}
		//метод для отписки событий
		private void EndMission() {
			SOLTAZOMissionControl.MissionComplete -= OnMissionComplete;
			SOLTAZOMissionControl.MissionFail -= OnMissionFailCancel;
			SOLTAZOMissionControl.MissionCancel -= OnMissionFailCancel;
		}
		//Подписался на событие в SOLTAZOMissionControl
		private void OnMissionComplete(SOLTAZOMissionInfo info) {
			EndMission();
			State = SOLTAZOQuestGiverState.MissionComplete;
		}
		//Подписался на событие в SOLTAZOMissionControl
		private void OnMissionFailCancel() {
			EndMission();
			State = SOLTAZOQuestGiverState.Ready;
		}
		//Остановка в этом случае только задержки (ожидания между миссиями из одного Гивера)
		private void StopDelay() {
			if (cor != null) {
				StopCoroutine(cor);
				cor = null;
			}
		}
		//смена состояния в зависимости от нового состояния
		//инициализация стейта
		private void InnerChange() {
			switch (info.State) {
				//начало миссии
				case SOLTAZOQuestGiverState.MissionStart:
					StopDelay();
					//передаём информацию о новом задании
					SOLTAZOMissionControl.StartMission(Info.MissionInfo);
					//подписываемся на изменения в информации о задании
					SOLTAZOMissionControl.MissionComplete += OnMissionComplete;
					SOLTAZOMissionControl.MissionFail += OnMissionFailCancel;
					SOLTAZOMissionControl.MissionCancel += OnMissionFailCancel;    
					View.Active(false);
					break;
				//можно запустить миссию
				case SOLTAZOQuestGiverState.Ready:
					StopDelay();
					View.Active(true);
					break;
				//закончилась миссия текущего квестгивера
				case SOLTAZOQuestGiverState.EmptyMission:
					// Gets the next mission from SOLTAZOMissionControl by this giver's ID and
					// mini-mission list, then moves straight to Ready so the view is shown.
					info.MissionInfo = SOLTAZOMissionControl.GetNewMission(info.ID, info.SOLTAZOMiniMissionList);
					State = SOLTAZOQuestGiverState.Ready;
					break;
				//завершил миссию (только для Tokens)
				case SOLTAZOQuestGiverState.MissionComplete:
					StopDelay();
					//начинаем отсчёт новой миссии
					info.BeginTimeDelay = DateTime.UtcNow;
					//сохраняем спец тики которые отвечают за то когда закончена была миссия для стравнения в будущем
					StaticData.PD.QuestGiverTimers[info.ID] = info.BeginTimeDelay.Ticks;
					//запуск корутины для отсчётов ожидания новой миссии
					cor = StartCoroutine(WaitDelay(info.SecondsDelay));
					State = SOLTAZOQuestGiverState.Wait;
					break;
				//Ожидаение новой миссии
				case SOLTAZOQuestGiverState.Wait:
					//если заход - выводим информацию
					View.Active(true);
					break;
				//инитизализация
				case SOLTAZOQuestGiverState.Init:
					StopDelay();
					DateTime nowTime = DateTime.UtcNow;
					if (info.ID > 3)
						Debug.Log("Giver Error");
					//Tokens
					long saveTimeTicks = StaticData.PD.QuestGiverTimers[info.ID];
					// Worked example: with SecondsDelay 600, secondsToTicks is 6,000,000,000
					// (10,000,000 ticks per second). If the saved time plus that lies
					// 2,400,000,000 ticks ahead of now, the coroutine below waits 240 seconds.
					long secondsToTicks = TimeSpan.FromSeconds(info.SecondsDelay).Ticks;
					info.BeginTimeDelay = new DateTime(saveTimeTicks);
					//если время миссии закончилось то даём новое состояние
					if (nowTime.Ticks > saveTimeTicks + secondsToTicks) {
						State = SOLTAZOQuestGiverState.EmptyMission;
					} else {
						//если не закончилось запускаем корутину с разностью настоящего времени и сохранённого
						cor = StartCoroutine(WaitDelay((float)new TimeSpan((saveTimeTicks + secondsToTicks) - nowTime.Ticks).TotalSeconds));
						State = SOLTAZOQuestGiverState.Wait;
						StaticData.SaveElement("QuestGiverTimers");
					}
					break;
				case SOLTAZOQuestGiverState.NoReady:
					StopDelay();
					View.Active(false);
					break;
			}
		}
		/// <summary>
		/// TF and View are cached here because Start and every state change use them.
		/// GetComponentInChildren is passed true, so inactive children are searched too.
		/// </summary>
		void Awake() {
			TF = transform;
			//заполнить класс рабочими компонентами
			View = GetComponentInChildren<IContactEnter>(true);        
	}
		/// <summary>
		/// Mirrors another giver's state onto this giver's view. The view is hidden while any
		/// mission starts and shown in Wait or Ready; other states leave it as it is.
		/// </summary>
		void OnChangeAllQuestGivers(SOLTAZOQuestGiverInfo info) {
			if (info.State == SOLTAZOQuestGiverState.MissionStart)
				View.Active(false);
			else if (info.State == SOLTAZOQuestGiverState.Wait)
				View.Active(true);
			else if (info.State == SOLTAZOQuestGiverState.Ready)
				View.Active(true);
		}
	#endregion Service

	#region Base Func
		/// <summary>
		/// The subscriptions come before State = Init, so the very first Change already reaches
		/// SOLTAZOQuestGiverControl.OnChange.
		/// </summary>
		void Start() {
			if (View == null)
				EditorDebugError.ObjectIsNull(GetType(), "View", true);//debug
			else {
				//подпись на событие на входе на нпц (просто нажатие на кнопку)
				View.Enter += Enter;
				//событие когда выключаем весь треш всплывающих окон (панель текущего задания)
				SOLTAZOQuestGiverControl.OffViewAllQuestGivers += View.Active;
				//событие когда хоть в одном квест гивере обновилось состояние
				SOLTAZOQuestGiverControl.Change += OnChangeAllQuestGivers;        
			}
			//событие когда в инициативном квестгивере меняется состояния
			Change += SOLTAZOQuestGiverControl.OnChange;
			//инит первого состояния
			State = SOLTAZOQuestGiverState.Init;
		}
		void OnEnable() {
			TasksPanelUI.LockZone += LockZone;			
            SOLTAZOMissionControl.MissionRestart += Restart;

        }
		
		void OnDisable() {
			TasksPanelUI.LockZone -= LockZone;
            SOLTAZOMissionControl.MissionRestart -= Restart;
        }

		void OnDestroy() {
			if (View != null) {
				View.Enter -= Enter;
				SOLTAZOQuestGiverControl.OffViewAllQuestGivers -= View.Active;
				SOLTAZOQuestGiverControl.Change -= OnChangeAllQuestGivers;
			}
			EndMission();
		}
	#endregion Base func
		/// <summary>
		/// Presses are ignored while TasksPanelUI.lockZone is set, which is about half a second
		/// after LockZone fires. A giver in NoReady only logs an error.
		/// </summary>
		void Enter() {
			if (TasksPanelUI.lockZone)
				return;
			if (info.State != SOLTAZOQuestGiverState.NoReady)
				SOLTAZOQuestGiverControl.Enter(this);//если зашёл и квестгивер готов уже создавать миссию
			else
				EditorDebugError.AnyError(GetType(), " QuestGiver has NoReady state, but he is enter.", IsSendAnalytics: true);//если он в состоянии NoReady (дебаг).
		}
		//корутина для задержки вывода на нпц между миссиями в одном и том же QuestGiver`e
		private System.Collections.IEnumerator WaitDelay(float second) {
			YieldInstruction yi = new WaitForEndOfFrame();
			float timerS = second;            
			//ожидание задержки
			while (timerS > 0) {
				yield return yi;
				timerS -= Time.unscaledDeltaTime;
			}
			//передача состояния о том что следующая миссия готова
			cor = null;
			State = SOLTAZOQuestGiverState.EmptyMission;
		}

		/// <summary>
		/// Sets the shared lock, then UnLockGiver clears it after 0.5 s measured with
		/// TimeManager.TimeDeltaTime.
		/// </summary>
		void LockZone() {
			TasksPanelUI.lockZone = true;
			StartCoroutine(UnLockGiver());
		}

		System.Collections.IEnumerator UnLockGiver() {
			YieldInstruction yi = new WaitForEndOfFrame();
			float timerS = 0.5f;
			//ожидание задержки
			while (timerS > 0) {
				yield return yi;
				timerS -= TimeManager.TimeDeltaTime;
			}
			TasksPanelUI.lockZone = false;
		}
        /// <summary>
        /// Reacts only when the restarted ID is this giver's own. It writes info.State directly and
        /// calls InnerChange, so the mission starts again without Change being raised.
        /// </summary>
        void Restart(int ID) {
            if (ID != Info.ID)
                return;
            info.State = SOLTAZOQuestGiverState.MissionStart;
            InnerChange();
        }
    }
}
