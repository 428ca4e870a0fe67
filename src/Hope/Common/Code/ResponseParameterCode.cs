namespace Hope.Common.Code
{
    /// <summary>
    /// Reply keys named by number: ParamN and 参数N are key N.
    /// </summary>
    public enum ExResponseParameterCode : byte
    {
        Param1 = 1, Param2 = 2, Param3 = 3, Param4 = 4, Param6 = 6, Param7 = 7, Param45 = 45,
    }

    public enum ResponseParameterCode : byte
    {
        参数0 = 0, 参数1 = 1, 参数3 = 3, 参数4 = 4, 参数44 = 44,
    }
}
