/*
 * Moves a set of door parts between open and closed poses on request. DoorBehaviour registers each
 * door with WorldDoorController in Start, removes it in OnDestroy, and routes OpenDoor and
 * CloseDoor to overridable hooks. GateControl applies each request to every configured Door entry.
 * A forced request snaps position, rotation and scale at once; otherwise a coroutine animates them
 * over two seconds. The coroutine's handle is stored on the entry so that a later request can stop
 * it, and the entry's blocking collider and CurrentState are updated as part of each change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Doors
{
    public class GateControl : DoorBehaviour
    {
        [SerializeField]
        Door[] m_Doors;

        protected override void OnOpening(bool forced = false)
        {
            foreach (var item in m_Doors)
            {
                InnerChangeState(item, DOORSTATE_OPEN, forced);
            }
        }

        protected override void OnClosing(bool forced = false)
        {
            foreach (var item in m_Doors)
            {
                InnerChangeState(item, DOORSTATE_CLOSE, forced);
            }
        }

        void InnerChangeState(Door door, int state, bool force)
        {
            // A request is skipped only when the door already rests in the target state. A door
            // still animating is restarted even if it is heading to that same state. CurrentState
            // starts at 0, which matches neither constant, so the first request on a door always
            // acts.
            if (door == null || (door.CurrentState == state && door.UsingCoroutine == null))
                return;
            if (force)
            {
                // A forced change first stops any running animation, otherwise the coroutine would
                // overwrite the snapped pose on later frames.
                if (door.UsingCoroutine != null)
                {
                    StopCoroutine(door.UsingCoroutine);
                    door.UsingCoroutine = null;
                }

                if (door.doorTR != null)
                {
                    if (door.usePos)
                        door.doorTR.localPosition = 
                            state == DOORSTATE_OPEN ? door.openClosePos.open : door.openClosePos.close;
                    if (door.useRot)
                        door.doorTR.localRotation = 
                            Quaternion.Euler(state == DOORSTATE_OPEN ? door.openCloseRot.open : door.openCloseRot.close);
                    if (door.useScale)
                        door.doorTR.localScale =
                           state == DOORSTATE_OPEN ? door.openCloseScale.open : door.openCloseScale.close;
                }

                if (door.BlockCollider != null)
                {
                    // When snapping, the collider blocks passage exactly when the door is closed.
                    door.BlockCollider.enabled = state == DOORSTATE_CLOSE;
                }

                door.CurrentState = state;
            }
            else
            {
                // Stopping the old coroutine and starting a new one from the current pose lets a
                // door reverse midway; the new run still takes the full two seconds.
                if (door.UsingCoroutine != null)
                {
                    StopCoroutine(door.UsingCoroutine);
                }
                door.UsingCoroutine = StartCoroutine(DoorChangeState(door, 2f, state));
            }
        }

        IEnumerator DoorChangeState(Door door, float time, int state)
        {
            if (door == null || door.doorTR == null)
                yield break;            

            if (state != DOORSTATE_CLOSE && state != DOORSTATE_OPEN)
                yield break;

            Vector3 startPos = Vector3.zero;
            Vector3 endPos = Vector3.zero;

            Vector3 startScale = Vector3.zero;
            Vector3 endScale = Vector3.zero;

            Quaternion startRot = Quaternion.identity;
            Quaternion endRot = Quaternion.identity;

            // Only the channels flagged on the entry are captured and driven; the others keep
            // their zero or identity defaults and are never written.
            if (door.usePos)
            {
                startPos = door.doorTR.localPosition;
                endPos = state == DOORSTATE_OPEN ? door.openClosePos.open : door.openClosePos.close;
            }
                
            if (door.useRot)
            {
                startRot = door.doorTR.localRotation;
                endRot = Quaternion.Euler(state == DOORSTATE_OPEN ? door.openCloseRot.open : door.openCloseRot.close);
            }
                
            if (door.useScale)
            {
                startScale = door.doorTR.localScale;
                endScale = state == DOORSTATE_OPEN ? door.openCloseScale.open : door.openCloseScale.close;
            }

            float timer = 0;
            // The timer runs from 0 to 1, and ratio converts elapsed time into that range. A
            // duration of 2 gives a ratio of 0.5, so a 0.1 s frame advances the timer by 0.05. A
            // zero or negative duration uses a ratio of 1.
            float ratio = time > 0 ? (1 / time) : 1;

            // The collider is enabled as closing begins but disabled only after opening finishes,
            // so passage stays blocked whenever the door is not fully open.
            if (door.BlockCollider != null)
            {
                if( state == DOORSTATE_CLOSE)
                    door.BlockCollider.enabled = true;
            }

            while (timer < 1)
            {
                timer += TimeManager.TimeDeltaTime * ratio;
                // Clamping to 1 makes the last frame land exactly on the target pose.
                if (timer > 1)
                {
                    timer = 1;
                }
                if (door.usePos)
                    door.doorTR.localPosition = Vector3.Lerp(startPos, endPos, timer);
                if (door.useRot)
                    door.doorTR.localRotation = Quaternion.Lerp(startRot, endRot, timer);
                if (door.useScale)
                    door.doorTR.localScale = Vector3.Lerp(startScale, endScale, timer);
                yield return null;
            }

            if (door.BlockCollider != null)
            {
                if (state == DOORSTATE_OPEN)
                    door.BlockCollider.enabled = false;
            }

            // The state is written only here, at the end, so an animation that is stopped part-way
            // leaves CurrentState at its previous value.
            door.UsingCoroutine = null;
            door.CurrentState = state;
        }

        [Serializable]
        private class Door
        {
            public string name = string.Empty;
            public Transform doorTR;
            public Collider BlockCollider;
            [HideInInspector]
            public int CurrentState;
            [HideInInspector]
            public Coroutine UsingCoroutine;
            public bool usePos;
            public bool useRot;
            public bool useScale;

            public OpenCloseV3 openClosePos = new OpenCloseV3();
            /// <summary>
            /// These rotation values are Euler angles, converted with Quaternion.Euler whenever
            /// they are applied.
            /// </summary>
            public OpenCloseV3 openCloseRot = new OpenCloseV3();
            public OpenCloseV3 openCloseScale = new OpenCloseV3();
        }

        [Serializable]
        private struct OpenCloseV3
        {
            public Vector3 open;
            public Vector3 close;
        }
    }

    public abstract class DoorBehaviour : MonoBehaviour
    {
        public const int DOORSTATE_CLOSE = 1;
        public const int DOORSTATE_OPEN = 2;

        [SerializeField]
        string m_DoorId = "Door";
        /// <summary>
        /// Уникальный идентификатор. Обязательно должен быть уникальным.
        /// </summary>
        public string DoorId{ get { return m_DoorId; } }

        /// <summary>
        /// Subclasses extend these private Unity messages through OnAwake, which runs before the
        /// door is registered in Start.
        /// </summary>
        void Awake(){ OnAwake(); }
        void Start(){ WorldDoorController.AddDoor(this); }

        /// <summary>
        /// Переопределяется в имплементации для вызова при пробуждении объекта
        /// </summary>
        protected virtual void OnAwake(){}

        void OnDestroy()
        {
            // The door leaves the world registry before the subclass Destroy hook runs.
            WorldDoorController.RemoveDoor(this);
            Destroy();
        }

        /// <summary>
        /// Переопределяется в имплементации для вызова при разрушении объекта
        /// </summary>
        protected virtual void Destroy(){}

        /// <summary>
        /// Открытие двери
        /// </summary>
        public void OpenDoor(bool forced = false){ OnOpening(forced); }
        /// <summary>
        /// Переопределяеться в имплементации для вызова на открытии
        /// </summary>
        protected virtual void OnOpening(bool forced = false){}

        /// <summary>
        /// Закрытие двери
        /// </summary>
        public void CloseDoor(bool forced = false){ OnClosing(forced); }
        /// <summary>
        /// Переопределяеться в имплементации для вызова на закрытии
        /// </summary>
        protected virtual void OnClosing(bool forced = false){}
    }
}
