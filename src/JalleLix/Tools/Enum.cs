/*
 * A PropertyAttribute that carries a list of option names. They are either read by reflection from
 * the public static field items of an Enumeration subclass or passed in directly as strings, and
 * any other type yields a single placeholder entry.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace JalleLix.Tools
{
    public class Enum : PropertyAttribute
    {

        public readonly string[] items;
        public int selected = 0;


        public Enum(Type type)
        {

            if (type.IsSubclassOf(typeof(Enumeration)))
            {

                FieldInfo f = type.GetField("items");
                items = (string[])f.GetValue(null);
            }
            else
            {

                items = new string[] { "Assign Enumeration Type" };
            }
        }

        public Enum(params string[] enumerations)
        {
            items = enumerations;
        }

        public class Enumeration
        {
            public static readonly string[] items;
        }

        public enum Activation
        {
            OFF,
            ON
        }
    }
}
