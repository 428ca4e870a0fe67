/*
 * Extension helpers for reading typed values out of network parameter dictionaries, plus a few
 * display formatters. They turn money amounts into grouped text with a tier colour, turn seconds
 * into clock text with a day prefix, and map quality codes to colours held by GameManager. The
 * static constructor fills the three money tier colours before any member of the class is first
 * used.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using UnityEngine;

public static class GameUtils
{

    /// <summary>
    /// A missing key returns false without logging, and v stays default. A stored value of the
    /// wrong type throws inside the try, so it is logged and also returns false.
    /// </summary>
    public static bool TryReadDic<T1>(this Dictionary<byte, object> dic, byte key, out T1 v)
    {
        v = default(T1);
        try
        {
            if (dic.TryGetValue(key, out object pv))
            {
                v = (T1)pv;
                return true;
            }
        }
        catch (Exception e)
        {
            Debug.LogFormat("读取Dic失败. key={0},ValueType={1},{2}", key, v, e.Message);
        }

        return false;
    }

    public static bool TryReadDic<T1>(this ParameterDictionary dic, byte key, out T1 v)
    {
        v = default(T1);
        try
        {
            if (dic.TryGetValue(key, out object pv))
            {
                v = (T1)pv;
                return true;
            }
        }
        catch (Exception e)
        {
            Debug.LogFormat("读取Dic失败. key={0},ValueType={1},{2}", key, v, e.Message);
        }

        return false;
    }

    /// <summary>
    /// Copies the entries one by one into a new dictionary, so later changes to either one do not
    /// show in the other. The source keys are already unique, so Add will not hit a duplicate key.
    /// </summary>
    public static Dictionary<byte, object> ToDic(this ParameterDictionary dic)
    {
        Dictionary<byte, object> r = new Dictionary<byte, object>();
        foreach (var kvp in dic)
        {
            r.Add(kvp.Key, kvp.Value);
        }

        return r;
    }

    public static bool IsOdd(int num)
    {
        // A negative odd number gives -1 here, so the remainder is checked against 0.
        return num % 2 != 0;
    }

    static GameUtils()
    {
        ColorUtility.TryParseHtmlString("#0dcce8", out 百万颜色);
        ColorUtility.TryParseHtmlString("#e87e0d", out 千万颜色);
        ColorUtility.TryParseHtmlString("#e8e50d", out 亿级颜色);
    }

    public static Color 百万颜色, 千万颜色, 亿级颜色;

    /// <summary>
    /// "N0" adds group separators with no decimals. Example: 25000000 becomes "25,000,000" and
    /// falls in the second band, so it gets 千万颜色. Negative amounts, amounts under 1,000,000 and
    /// amounts above 999,999,999,999 all stay white.
    /// </summary>
    public static void FormatMoney(long money, out string str, out Color color)
    {
        str = money.ToString("N0");
        color = Color.white;

        if (money >= 1000000 && money <= 9999999)
        {
            color = 百万颜色;
        }
        else if (money >= 10000000 && money <= 99999999)
        {
            color = 千万颜色;
        }
        else if (money >= 100000000 && money <= 999999999999)
        {
            color = 亿级颜色;
        }
    }
    /// <summary>
    /// "hh" shows only the hours part from 0 to 23, so a whole day is added as a prefix. Example:
    /// 90061 seconds is 1 day, 1 hour, 1 minute and 1 second, giving "1天01:01:01", while 3661
    /// seconds gives "01:01:01".
    /// </summary>
    public static string SecondFormat(int second)
    {
        if (second <= 0)
            return "00:00:00";
        var span = TimeSpan.FromSeconds(second);
        string str = "";

        if (second >= 24 * 3600)
        {
            str += span.ToString("%d") + "天";
        }

        str += span.ToString("hh\\:mm\\:ss");
        return str;
    }

    /// <summary>
    /// Green, blue, red and gold map to their own GameManager colours, and any other code falls
    /// through to white. GameManager.Instance must already exist when this is called.
    /// </summary>
    public static Color ToQualityColor(this QualityTypeCode qualityTypeCode)
    {
        if (qualityTypeCode == QualityTypeCode.绿色)
        {
            return GameManager.Instance.绿色颜色;
        }
        else if (qualityTypeCode == QualityTypeCode.蓝色)
        {
            return GameManager.Instance.蓝色颜色;
        }
        else if (qualityTypeCode == QualityTypeCode.红色)
        {
            return GameManager.Instance.红色颜色;
        }
        else if (qualityTypeCode == QualityTypeCode.金色)
        {
            return GameManager.Instance.金色颜色;
        }

        return GameManager.Instance.白色颜色;
    }
}
