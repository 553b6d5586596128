/*
 * Places member n 5·n units behind the target along its forward axis; member 0 sits on the target.
 */
using UnityEngine;

namespace MasterAI
{
    public class ColumnFormation : IFormation
    {
        public Vector3 Position(Transform target, int number)
        {
            Vector3 position = target.position - target.forward * 5 * number;
            return position;
        }
    }
}
