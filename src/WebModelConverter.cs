/*
 * Deserializes JSON envelopes with Newtonsoft.Json and unwraps each data item's attributes. When
 * the envelope or its data is missing, it returns an empty result instead of null.
 */
using System.Collections.Generic;
using Hope.Common.Protocol;
using Newtonsoft.Json;

/// <summary>
///     数据模型转换
/// </summary>
public static class WebModelConverter
{
    /// <summary>
    ///     数据转换
    /// </summary>
    public static T ConvertToSingle<T>(string str) where T : new()
    {
        var result = JsonConvert.DeserializeObject<SingleJsonData<T>>(str);

        if (result == null)
        {
            return new T
            {
            };
        }

        // If data is present but its attributes is null, this still returns null.
        return result.data == null ? new T
        {
        } : result.data.attributes;
    }

    public static List<T> ConvertToList<T>(string str)
    {
        var result = JsonConvert.DeserializeObject<ListJsonData<T>>(str);
        var models = new List<T>();
        if (result == null || result.data == null)
        {
            return models;
        }

        // Items keep their JSON order.
        foreach (var jsonItem in result.data)
        {
            models.Add(jsonItem.attributes);
        }

        return models;
    }
}
