/*
 * Traffic-system lane and connector records that XmlSerializer writes under short element names.
 * Fields marked NonSerialized and XmlIgnore hold runtime state and stay out of both Unity and XML
 * serialization.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

#region TrafficSystem

[Serializable]
public class TSConnectorOtherPoints
{
    /// <summary>
    /// Each field defaults to -1 until it is assigned.
    /// </summary>
    [XmlElement("a1")]
    public int L = -1;

	[XmlElement("a2")]
    public int C = -1;

	[XmlElement("a3")]
    public int I = -1;
}

[Serializable]
public class TSLaneConnector
{
	[XmlElement("a30")]
	public Vector3 CA = Vector3.zero;

	[XmlElement("a31")]
	public Vector3 CB = Vector3.zero;

	/// <summary>
	/// Stored XML is matched by these element names, so changing one leaves the values in existing
	/// files unread.
	/// </summary>
	[XmlArray("a32"), XmlArrayItem("a33")]
	public List<Vector3> MP = new List<Vector3>();

	[XmlArray("a34"), XmlArrayItem("a35")]
    public TSPoints[] Ps;

	[XmlElement("a36")]
    public int NL;

	[XmlElement("a37")]
    public int PL;

	[XmlElement("a38")]
    public bool FS;

	[NonSerialized]
	[XmlIgnore]
	public bool isReserved;

	[NonSerialized]
	[XmlIgnore]
	public bool isRequested;

	/// <summary>
	/// Runtime list created with the object and never written to XML.
	/// </summary>
	[NonSerialized]
	[XmlIgnore]
	public List<int> reservedByID = new List<int>();

	[XmlElement("a43")]
	public int Pr = 1;

	[XmlElement("a44")]
	public Direction Dir = Direction.Straight;

	[XmlElement("a45")]
	public float TDe;
	
	[XmlElement("a46")]
	public float RW;

	/// <summary>
	/// Starts at -1 and is not saved.
	/// </summary>
	[NonSerialized]
	[XmlIgnore]
	public float remainingGreenLightTime = -1F;

	[NonSerialized]
	[XmlIgnore]
	public bool connectorReservedByTrafficLight;

	/// <summary>
	/// The attribute declares int as the XML type for this enum field.
	/// </summary>
	[XmlElement("a47", typeof(int))]
	public TSLaneInfo.VehicleType VT = TSLaneInfo.VehicleType.Pedestrians;

	/// <summary>
	/// Values are fixed explicitly, and Unity serialization stores enum fields as numbers, so saved
	/// values keep their meaning only while these numbers stay the same.
	/// </summary>
	public enum Direction
	{
		Left = 0,
		Right = 1,
		Straight = 2,
	}
}

[Serializable]
public class TSLaneInfo
{
  [XmlElement("a14")]
	public Vector3 CA;

	[XmlElement("a15")]
	public Vector3 CB;
	
	[XmlArray("a16"), XmlArrayItem("a17")]
	public List<Vector3> MP = new List<Vector3>();

	[XmlElement("a18")]
	public float LW = 2.5F;
	
	[XmlElement("a19", typeof(int))]
	public VehicleType VT = VehicleType.Pedestrians;

	[XmlElement("a20")]
	public float MS = 50F;

	/// <summary>
	/// Null by default; CountPoints and CountConnectors read Length and throw until these arrays
	/// are set.
	/// </summary>
	[XmlArray("a21"), XmlArrayItem("a22")]
	public TSPoints[] Ps = null;
	
	[XmlArray("a23"), XmlArrayItem("a24")]
	public TSLaneConnector[] Cs = null;
	
	[XmlElement("a25")]
	public int LLR = -1;
	
	[XmlElement("a26")]
	public int LLL = -1;

	[XmlElement("a27")]
	public float TDy = 1F;

	[XmlElement("a28")]
	public float TO;
	
	[XmlElement("a29")]
	public float TDe;

	public int CountPoints
	{
		get
		{
			return Ps.Length;
		}
	}
	
	public int CountConnectors
	{
		get
		{
			return Cs.Length;
		}
	}

	/// <summary>
	/// Values are explicit, so numbers saved for VT keep their meaning only while these stay fixed.
	/// </summary>
	public enum VehicleType
	{
		Taxi = 0,
		Bus = 1,
    Light = 2,
    Medium = 3,
    Heavy = 4,
    Train = 5,
    Heavy_Machinery = 6,
		Pedestrians = 7,
	}

}
#endregion
