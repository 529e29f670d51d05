/// <summary>
/// Enums shared by the editor: slice axes and add/delete modes, browser target kind, change-message
/// kinds, move directions, voxel layer numbers and slice visibility choices.
/// </summary>
public enum BeMode
{
    X = 0,
    Y = 1,
    Z = 2,
    ADD = 3,
    DEL = 4,
}

public enum FileBrowserType
{
    File = 0,
    Directory = 1,
}

public enum MessageOption
{
    CREATE = 0,
    DELETE = 1,
    CHANGE = 2,
}

public enum MoveTo
{
    LEFT = 0,
    DOWN = 1,
    UP = 2,
    RIGHT = 3,
}

public enum ObjectLayer
{
    BLOCK = 9,
    SPACE = 10,
    SLEEP = 11,
}

public enum SliceShowOption
{
    WITH_ALL = 0,
    WITH_ASIDE = 1,
    WITHOUT_OTHER = 2,
}
