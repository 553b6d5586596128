// Виды одежды: значение - ID предмета в каталоге (ClothStaticData) и индекс в PD.Clothes
public enum ClothKinds
{
    MaskBear,
    MaskCat,
    MaskHare,
    MaskPumpkin,
    CountryBoy,
    DangerBoy,
    GloomyKnight,
    LivingPool,
    MisterBadShot,
    StickyMan,
    StyleMelnitsa,
    StyleMotosnaryad,
    MisterClassic,
    Worker
}
