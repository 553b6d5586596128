/*
 * Keeps a static map from door id to DoorBehaviour and opens or closes registered doors by id.
 * Doors add and remove themselves through the static methods. OpenDoor and CloseDoor look the id
 * up, forward the instantly flag, and report whether the id was registered.
 */
using System.Collections.Generic;


namespace Doors
{
    public class WorldDoorController : MonoSingleton<WorldDoorController>
    {
        /// <summary>
        /// Static, so registrations stay in place until Destroy clears them, and each id maps to
        /// one door.
        /// </summary>
        private static Dictionary<string, DoorBehaviour> m_Doors = new Dictionary<string, DoorBehaviour>(10);

        public static void AddDoor(DoorBehaviour door)
        {
            // A second door with an id already present is ignored, so the first door registered
            // keeps that id.
            if (door == null || m_Doors.ContainsKey(door.DoorId))
                return;

            m_Doors.Add(door.DoorId, door);
        }
        public static void RemoveDoor(DoorBehaviour door)
        {
            if (door == null)
                return;

            DoorBehaviour registered;
            if (m_Doors.TryGetValue(door.DoorId, out registered) && registered == door)
                m_Doors.Remove(door.DoorId);
        }

        protected override void Destroy()
        {
            m_Doors.Clear();
        }

        public static bool OpenDoor(string doorId, bool instantly = false)
        {
            // When Can is false this returns false without a lookup, the same result as an unknown
            // id.
            if (!Can)
                return false;

            DoorBehaviour door;
            var contains = m_Doors.TryGetValue(doorId, out door);
            if(contains)
            {
                door.OpenDoor(instantly);
            }
            return contains;
        }
        public static bool CloseDoor(string doorId, bool instantly = false)
        {
            if (!Can)
                return false;

            DoorBehaviour door;
            var contains = m_Doors.TryGetValue(doorId, out door);
            if (contains)
            {
                door.CloseDoor(instantly);
            }
            return contains;
        }
    }
}
