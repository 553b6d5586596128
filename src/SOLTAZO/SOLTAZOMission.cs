/*
 * Describes one-shot missions and the quest givers that hand them out. A giver's info carries its
 * delay timing, its state and the list of mission kinds it offers, while mission info holds type,
 * icon, goals, progress, reward, state and text. OneShotMission exposes that info, starts or
 * cancels the mission and raises Change and ChangeState UnityActions.
 */
using System;
using UnityEngine;

namespace SOLTAZO
{
    public enum SOLTAZOTypeMission
    {
        KillingPeople,      //детектив
        CrushTruck,         //дальнобойщик
        StealingCars,       //воровство
        Survival,           //фермер
        Courier,            //доставка
        Rampage,            //бешеный
        AutoRace,           //гонки
        MotoRace
    }
    public enum SOLTAZOTypeMissionMod { Timed, NoTimed}//установка счетчика, мгно трансфер
    public enum SOLTAZOQuestGiverControlState
    {
        Exit,
        Enter,
        Wait
    }
    public enum SOLTAZOQuestGiverState
    {
        Init,
        NoReady, //ожидание времени задержки
        EmptyMission,
        Ready,
        Wait, //ожидание вызова
        MissionStart,
        MissionComplete
    }
    public enum SOLTAZOIconMission
    {
        Courier,
        Car,
        Kill,
        CrushTruck,
        Cops,
        Race
    }
    public enum SOLTAZOMissionState
    {
        Ready,
        Start,
        Complete,
        Fail,
        Cancel,
        /// <summary>
        /// PreStart has value 5, the highest, so ordering states by number puts it after Cancel.
        /// </summary>
        PreStart
    }
    [Serializable]
    public struct SOLTAZOQuestGiverInfo
    {
        public int ID;
        public Sprite FaceImage;
        /// <summary>
        /// SecondsDelay and BeginTimeDelay belong with the NoReady state, which its note describes
        /// as waiting out a delay.
        /// </summary>
        public float SecondsDelay;
        public DateTime BeginTimeDelay;
        /// <summary>
        /// NonSerialized leaves this out of serialization, so a restored giver gets default mission
        /// info.
        /// </summary>
        [NonSerialized]
        public SOLTAZOMissionInfo MissionInfo;
        public SOLTAZOQuestGiverState State;
        public SOLTAZOTypeMission[] SOLTAZOMiniMissionList;
    }
    [Serializable]
    public struct SOLTAZOMissionInfo
    {
        /// <summary>
        /// ID uses the same mission-kind enum as TypeMission.
        /// </summary>
        public SOLTAZOTypeMission ID;
        public SOLTAZOTypeMission TypeMission;
        public SOLTAZOIconMission icon;
        public int GiverID;
        /// <summary>
        /// Time and count goals come in target/current pairs; TypeMissionMod chooses Timed or
        /// NoTimed.
        /// </summary>
        public TimeSpan TargetTimer;
        public TimeSpan CurrentTimer;
        public int TargetCount;
        public int CurrentCount;
        public SOLTAZOTypeMissionMod TypeMissionMod;
        public bool IsTarget;
        public int Difficulty;
        public SOLTAZOReward Reward;
        public SOLTAZOMissionState State;
        public string Name;
        public string Description;
        public string AddInfo;
        public string Giver;
        /// <summary>
        /// Unity's serializer does not store delegates, so this is set only at runtime.
        /// </summary>
        public Action Generation;
    }
    public interface OneShotMission
    {
    SOLTAZOMissionInfo Info { get; }
    void StartMission();
    void CancelMission();
    event UnityEngine.Events.UnityAction Change;
    event UnityEngine.Events.UnityAction ChangeState;
    }
}
