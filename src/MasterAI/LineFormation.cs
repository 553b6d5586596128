/*
 * Places member n 5·n units to the target's right, e.g. number 2 ten units; 0 on target.
 */
using UnityEngine;

namespace MasterAI
{
    public class LineFormation : IFormation
    {
        public Vector3 Position(Transform target, int number)
        {
            Vector3 position = target.position + target.right * 5 * number;
            return position;
        }
    }
}
