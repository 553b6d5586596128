/*
 * Holds the scene references for a panel element with weapon, car and clothes tabs, a money
 * readout, a category scroll list, an item browser with a buy button and a stats panel. It
 * inherits IPanelElementUI, so its showing and hiding go through the base Active method and
 * OnActive event. Awake only prepares state: it starts an empty CategoriesContainers list and
 * resolves the clothes button label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IoCPlusPlus;

public class ContainerUI : IPanelElementUI
{
    [Header("Top line")]
    public GameObject TopButtonsPanel;
    public Button WeaponsButton;
    public Button CarsButton;
    public Button ClothesButton;
    public SelectElementByClick[] ButtonForegrounds;

    [Header("Top buttons")]
    public GameObject ReloadButton;
    public GameObject BackButton;

    [Header("Money panel")]
    public GameObject MoneyPanel;
    public Text MoneyText;
    public Image ValutIconImage;

    [Header("Scrollrect panel")]
    public GameObject CategoriesPanel;
    public ScrollRect CategoriesScrollRect;
    public RectTransform CategoriesContentRect;
    public Text[] CategoriesNameStrings;
    public Button[] CategoriesButtons;
    public Image[] CategoriesLockImages;
    public GameObject PrevCategoryButton;
    public GameObject NextCategoryButton;

    [Header("Generate scrollrect prefab")]
    public GameObject CategoryPrefabButton;
    public List<CategoryContainer> CategoriesContainers;

    [Header("Item panel")]
    public GameObject ItemPanel;
    public Button PrevItemButton;
    public Button NextItemButton;
    public Text ItemsNumbersText;
    public Text ItemNameText;
    public Image LockItemImage;

    public GameObject AddsInfoContainer;
    public Text AddsInfoText;
    public Image AddsInfoImage;

    public Text CurrentSlotText;
    public Button SeatToCarButton;
    public Button DressClothesButton;
    public Text ClothesButtonText;

    [Header("Buy item button")]
    public Button BuyButton;
    public Text PriceItemText;
    public Image CoinsIcon;
    public Image ValutIcon;

    [Header("Stats panel")]
    public GameObject StatsPanel;
    public Text[] StatsHeaders;
    public Slider[] StatsSliders;

    [Header("Test: Sprites")]
    public Sprite[] IconsForButton;

    void Awake()
    {
        // Assigning a new list here discards any entries serialized in the Inspector.
        CategoriesContainers = new List<CategoryContainer>();

        if (!ClothesButtonText)
        {
            // Falls back to the first Text under DressClothesButton, so DressClothesButton must be
            // assigned in that case.
            ClothesButtonText = DressClothesButton.GetComponentInChildren<Text>();
        }
    }
}
