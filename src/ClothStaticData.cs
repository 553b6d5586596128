/*
 * Builds the costume catalog with two categories, head masks and body costumes, each with its
 * items. It then loads game and menu prefabs for those items from resource folders. Category names
 * are in Russian when StaticData.RUL is set. ViewStats finds an item, picks its category by the
 * item's Type and lets that category produce the stat bars.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClothStaticData : TemplateStaticData
{
    /// <summary>
    /// The counts are taken once from the enums. CountKinds and CountSubtypes only set starting
    /// list capacities, and CountTypePrefabs is passed to the base constructor.
    /// </summary>
    public static readonly int CountKinds = System.Enum.GetValues(typeof(ClothKinds)).Length;
	public static readonly int CountSubtypes = System.Enum.GetValues(typeof(ClothesSubTypes)).Length;
	public static readonly int CountSlotType = System.Enum.GetValues(typeof(ClothesSlotType)).Length;
	public static readonly int CountTypePrefabs = System.Enum.GetValues(typeof(TypePrefab)).Length;

	public ClothStaticData() 
		: base(CountTypePrefabs)
	{
	}

    protected override void Init (out List<IdentifierClass> itemsList, out List<IdentifierClass> categoryList)
	{
        itemsList = new List<IdentifierClass>(CountKinds);
        categoryList = new List<IdentifierClass>(CountSubtypes);

		ClothData category;
		ClothesSlotType type;
        ClothInfo maxStats;

        type = ClothesSlotType.HEAD;
        // maxStats is a bare info of the slot type with no id. It serves as the category's
        // maximum, which cloth categories never use because they draw no bars.
        maxStats = new ClothInfo(type);
        // The head category has id 1 and the body category has id 0. Each item's id is its
        // ClothKinds value.
        category = new ClothData(1, maxStats, new ClothInfo[] {
			new ClothInfo(type, (int)ClothKinds.MaskBear)       { Name = "Bear"}, 
			new ClothInfo(type, (int)ClothKinds.MaskCat)        { Name = "Cat"}, 
			new ClothInfo(type, (int)ClothKinds.MaskHare) { Name = "Hare"}, 
			new ClothInfo(type, (int)ClothKinds.MaskPumpkin)   { Name = "Pumpkin"}}){ 
			Name = StaticData.RUL ? "Маски" : "Masks"};
		categoryList.Add(category);
		itemsList.AddRange(category.Items);

        // At this point itemsList holds only the masks, so the head folders are loaded for the
        // masks alone.
        InitPrefabs((int)TypePrefab.Game, itemsList, "Clothes/Game/Head/", false, true);
        InitPrefabs((int)TypePrefab.Model, itemsList, "Clothes/Models/Head/", false, true);

        type = ClothesSlotType.BODY;
        maxStats = new ClothInfo(type);
        // Costumes built with new ClothesSlotType[1] get one extra slot holding the enum's default
        // value. Gloomy Knight is also marked as a cap.
        category = new ClothData(0, maxStats, 
                                   new ClothInfo[]{  new ClothInfo(type, (int)ClothKinds.CountryBoy)     { Name = "Country Boy"}, 
                                                     new ClothInfo(type, (int)ClothKinds.DangerBoy)          { Name = "Danger Boy"}, 
                                                     new ClothInfo(type, (int)ClothKinds.GloomyKnight, new ClothesSlotType[1], true){ Name = "Gloomy Knight"}, 
                                                     new ClothInfo(type, (int)ClothKinds.LivingPool,  new ClothesSlotType[1]){ Name = "Living Pool"}, 
                                                     new ClothInfo(type, (int)ClothKinds.MisterBadShot,     new ClothesSlotType[1]){ Name = "Mister BadShot"}, 
                                                     new ClothInfo(type, (int)ClothKinds.StickyMan) { Name = "Sticky Man"}, 
                                                     new ClothInfo(type, (int)ClothKinds.StyleMelnitsa)    { Name = "Sport Is My Life"}, 
                                                     new ClothInfo(type, (int)ClothKinds.StyleMotosnaryad){ Name = "Biker Style"}, 									
                                                     new ClothInfo(type, (int)ClothKinds.MisterClassic, new ClothesSlotType[1])     { Name = "Mister Classic"}}){ 
            Name = StaticData.RUL ? "Костюмы" : "Costumes"}; 
		categoryList.Add(category);
		itemsList.AddRange(category.Items);

        // By now itemsList holds both masks and costumes. This copy holds only the body items, so
        // the body folders are not asked for masks.
        var itemsList2 = new List<IdentifierClass>(category.Items);

        InitPrefabs((int)TypePrefab.Model, itemsList2, "Clothes/Models/Body/", false, true);
        InitPrefabs((int)TypePrefab.Game, itemsList2, "Clothes/Game/Body/", false, true);
    }

    public override Stats[] ViewStats(int id)
    {
        // The item's Type selects which category produces the bars.
        ClothInfo info = this.GetInfo<ClothInfo>(id);
        ClothData data = this.GetData<ClothData>(info.Type);
        return data.ViewStats(info);
    }

    /// <summary>
    /// Convenience overload that uses the enum value as the item id.
    /// </summary>
    public Stats[] ViewStats(ClothKinds elem)
    {
        return ViewStats((int)elem);
    }
}
