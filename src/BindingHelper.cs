/*
 * Registers a binding source under a name, first removing any source already registered under it,
 * so the newest object wins; exceptions are logged rather than thrown.
 */
using System;
using Peppermint.DataBinding;
using UnityEngine;

public static class BindingHelper
{
    public static void AddSource(string name, object source)
    {
        try
        {
            var model = BindingManager.Instance.GetSource(name);
            if (model != null)
            {
                BindingManager.Instance.RemoveSource(model);
            }

            BindingManager.Instance.AddSource(source, name);
        }
        catch (Exception err)
        {
            Debug.LogErrorFormat("ADD SOURCE ERROR: {0}", err.Message);
        }
    }
}
