/// <summary>
/// Debug switches. In debug mode FastSerializerV2 carries every public property, coded by its
/// position; MmoManager.MmoClientItem has no NetworkDataMember codes, so the map needs it on.
/// </summary>
public static class Debuger
{
    public static bool debugMode = true;
}
