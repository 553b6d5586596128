/*
 * Costume category record that has no stat bars, so shop views get an empty list.
 */
using UnityEngine;

public class ClothData : TemplateData {
	public ClothData (int id, ClothInfo maxStats, ClothInfo[] items) : base(id, maxStats, items) {}

	public override Stats[] ViewStats (IdentifierClass info) {
		return new Stats[0];
	}
}
