// mission kinds of a level (PMapData header): pet n = n, rocket pet horizontal n = 9 + n, vertical n = 15 + n, bomb pet n = 21 + n, zombie n = 36 + n
public enum EMission
{
    NONE            = 0,
    E_NONE          = NONE,

    PET1            = 1,
    PET2            = 2,
    PET3            = 3,
    PET4            = 4,
    PET5            = 5,
    PET6            = 6,

    ICE             = 7,
    SHIELD          = 8,
    ARROW           = 9,

    ROCKET_PET_H1   = 10,
    ROCKET_PET_H2   = 11,
    ROCKET_PET_H3   = 12,
    ROCKET_PET_H4   = 13,
    ROCKET_PET_H5   = 14,
    ROCKET_PET_H6   = 15,

    ROCKET_PET_V1   = 16,
    ROCKET_PET_V2   = 17,
    ROCKET_PET_V3   = 18,
    ROCKET_PET_V4   = 19,
    ROCKET_PET_V5   = 20,
    ROCKET_PET_V6   = 21,

    BOMB_PET1       = 22,
    BOMB_PET2       = 23,
    BOMB_PET3       = 24,
    BOMB_PET4       = 25,
    BOMB_PET5       = 26,
    BOMB_PET6       = 27,

    ZOMBIE          = 28,

    ZOMBIE1         = 37,
    ZOMBIE2         = 38,
    ZOMBIE3         = 39,

    BOARD           = 40,
    BOX             = 41,
    BOX2            = 42,
    GRILL           = 43,
    BUBBLE          = 44,
    VACCINE         = 45,
    SEED            = 46,
    VIRUS           = 47,
}
