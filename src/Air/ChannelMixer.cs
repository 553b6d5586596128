/*
 * Turns two channels into their sum and difference, unclamped: 0.5 and 0.2 give 0.7 and 0.3.
 */
using UnityEngine;

namespace Air
{
    public class ChannelMixer
    {
        public static void Mix(float ch1In, float ch2In, out float ch1Out, out float ch2Out)
        {
            ch1Out = ch1In + ch2In;
            ch2Out = ch1In - ch2In;
        }
    }
}
