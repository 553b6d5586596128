/*
 * Sets up push-style telemetry: a transmitter raises OnInfoUpdate with a payload and a receiver
 * takes one through UpdateInfo, with TelemetryInfo as a serialisable state snapshot.
 */
using System;
using UnityEngine;

namespace Air
{
    public enum AirControlType
    {
        Unknown,
        ThreeChannels,
        FourChannels
    }
    public interface ITransmitter<TInfo>
    {
        event Action<TInfo> OnInfoUpdate;
    }

    public interface IReceiver<TInfo>
    {
        void UpdateInfo(TInfo info);
    }

    [Serializable] public struct TelemetryInfo
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public Vector3 Velocity;
        public float Height;
        public float Altitude;
    }
}
