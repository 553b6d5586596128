/*
 * Holds one point: a position and numeric fields saved to XML under short element names, plus
 * reservation state that exists only at runtime.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class TSPoints {
    [XmlElement("a4")]
    public Vector3 P;
    /// <summary>
    /// Excluded from both XML and binary serialization, so each reservation field starts at its
    /// initializer after loading, for example laneReservationID at -1.
    /// </summary>
    [XmlIgnore] [NonSerialized]
    public int reservationID;
    [XmlIgnore] [NonSerialized]
    public TSTrafficAI carwhoReserved;
    [XmlIgnore] [NonSerialized]
    public int connectorReservationCount;
    [XmlIgnore] [NonSerialized]
    public int laneReservationID = -1;
    [XmlElement("a8")]
    public float A8;
    [XmlElement("a9")]
    public int A9 = -1;
    [XmlElement("a10")]
    public int A10 = -1;
    [XmlElement("a11")]
    public float A11 = 1000;
    [SerializeField]
    [XmlArray("a12"), XmlArrayItem("a13")]
    public TSConnectorOtherPoints[] A12;
}
