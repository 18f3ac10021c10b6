/// <summary>
/// A building's era or upgrade level. Values are saved, and BuildingAgeComparer hashes them as
/// age * 1000 + building id.
/// </summary>
public enum Age
{
    _NONE = 0,
    LEVEL_1 = 1,
    LEVEL_2 = 2,
    LEVEL_3 = 3,
    LEVEL_4 = 4,
    LEVEL_5 = 5,

    // Other names that the building definitions use for the same levels.
    I = LEVEL_1,
    ONE = LEVEL_1,
    One = LEVEL_1,
    L1 = LEVEL_1,
    Level0 = LEVEL_1,
    A = LEVEL_1,
    A0 = LEVEL_1,
    Primal = LEVEL_1,
    Primitive = LEVEL_1,
    EARLY = LEVEL_1,
    CLASSIC = LEVEL_1,
    DEFAULT = LEVEL_1,
    _DEFAULT = LEVEL_1,
    Any = LEVEL_1,
    Crystal = LEVEL_1,
    TWILIGHT = _NONE,
    BRONZE = LEVEL_1,
    Medieval = LEVEL_1,
    TWO = LEVEL_2,
    Two = LEVEL_2,
    L2 = LEVEL_2,
    Level1 = LEVEL_2,
    B = LEVEL_2,
    THREE = LEVEL_3,
    L3 = LEVEL_3,
    Level2 = LEVEL_3,
    C = LEVEL_3,
}
