/*
 * Fills DataClass subclasses from ExpandoObject replies by reflection, matching public instance
 * fields by name and converting each value to the field's type. Convert recurses into nested
 * DataClass fields and generic lists, so a whole reply tree maps onto the DC_ classes.
 */
using System;
using System.Collections;
using System.Reflection;
using CyroNor;

/// <summary>Data filled from a server reply: each public field takes the member of its name.</summary>
public class DataClass
{
    public static T Parse<T>(ExpandoObject data) where T : DataClass, new()
    {
        T result = new T();
        result.UpdateFields(data, false);
        return result;
    }

    /// <summary>Sets the fields the data names; with notify, a change tells the player's screens.</summary>
    public void UpdateFields(ExpandoObject data, bool notify)
    {
        if (data == null)
            return;
        bool changed = false;
        foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // Fields the data does not name keep their current values, including values from field
            // initializers.
            if (!data.HasMember(field.Name))
                continue;
            object value = Convert(data[field.Name], field.FieldType);
            if (!Equals(value, field.GetValue(this)))
                changed = true;
            field.SetValue(this, value);
        }
        if (notify && changed)
            GameEventDispatcher.GameEvent(ClientEvent.PlayerDataChanged);
    }

    private static object Convert(object value, Type type)
    {
        // A null value gives a value type its default, e.g. 0 for an int, and gives a reference
        // type null.
        if (value == null)
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        if (typeof(DataClass).IsAssignableFrom(type))
        {
            DataClass nested = (DataClass)Activator.CreateInstance(type);
            nested.UpdateFields(value as ExpandoObject, false);
            return nested;
        }
        // For example, a List<int> field with an IList of long values gets a new list, and each
        // item is converted to int.
        if (type.IsGenericType && value is IList)
        {
            IList list = (IList)Activator.CreateInstance(type);
            foreach (object item in (IList)value)
                list.Add(Convert(item, type.GetGenericArguments()[0]));
            return list;
        }
        if (type.IsAssignableFrom(value.GetType()))
            return value;
        return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }
}
