/*
 * Builds lookup tables that map each value of an enum to the text or metadata in its member's
 * attributes, and lists an enum's values. The three dictionary builders share one loop: they walk
 * Enum.GetValues and Enum.GetNames in step, find the public static field of the same name, read
 * its DescriptionAttribute or DisplayAttribute, and add one entry per value. The int overloads
 * forward to the generic builders.
 */
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System;
namespace Utility.PropertySupport {
    public static class EnumHelper {
        /// <summary>
        /// 获取枚举项的说明文字
        /// </summary>
        public static Dictionary<T, string> GetDescription<T>(Type t) {
            Dictionary<T, string> res = new Dictionary<T, string>();
            // A null or non-enum type gives an empty dictionary rather than an exception.
            if(t != null && t.IsEnum) {
                var fieldinfos = t.GetFields(BindingFlags.Public | BindingFlags.Static);
                if(fieldinfos != null && fieldinfos.Length > 0) {
                    var lstfieldinfos = fieldinfos.ToList();
                    // Enum.GetNames and Enum.GetValues return their entries in the same order, so
                    // names[idx] is the name of the value in the current iteration.
                    string[] names = Enum.GetNames(t);
                    var values = Enum.GetValues(t);
                    int idx = 0;
                    // Each boxed value is unboxed to T, so T must be the enum type or its
                    // underlying integral type; any other T throws InvalidCastException.
                    foreach(T item in values) {
                        var name = names[idx];
                        var field = lstfieldinfos.FirstOrDefault(x => x.Name == name);
                        // Removing the matched field shortens the search for later names, since
                        // each name matches exactly one field.
                        lstfieldinfos.Remove(field);
                        var des = field.GetCustomAttributes(typeof(DescriptionAttribute), false);
                        if(des != null && des.Length > 0) {
                            var d = des[0] as DescriptionAttribute;
                            // Two names with the same numeric value produce the same key twice,
                            // and Add then throws ArgumentException.
                            res.Add(item, d.Description);
                        } else {
                            // A member without the attribute still gets an entry with an empty
                            // string, so every value is a key.
                            res.Add(item, string.Empty);
                        }
                        idx++;
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Forwards with T as int, so the keys are the numeric values; this works only for an enum
        /// whose underlying type is int.
        /// </summary>
        public static Dictionary<int, string> GetDescription(Type t) {
            return GetDescription<int>(t);
        }
        /// <summary>
        /// 获取枚举项的显示名称
        /// </summary>
        public static Dictionary<T, string> GetDisplayName<T>(Type t) {
            Dictionary<T, string> res = new Dictionary<T, string>();
            if(t != null && t.IsEnum) {
                var fieldinfos = t.GetFields(BindingFlags.Public | BindingFlags.Static);
                if(fieldinfos != null && fieldinfos.Length > 0) {
                    var lstfieldinfos = fieldinfos.ToList();
                    string[] names = Enum.GetNames(t);
                    var values = Enum.GetValues(t);
                    int idx = 0;
                    foreach(T item in values) {
                        var name = names[idx];
                        var field = lstfieldinfos.FirstOrDefault(x => x.Name == name);
                        lstfieldinfos.Remove(field);
                        var des = field.GetCustomAttributes(typeof(DisplayAttribute), false);
                        if(des != null && des.Length > 0) {
                            var d = des[0] as DisplayAttribute;
                            // GetName returns the Name property, or the localized string when
                            // ResourceType is set.
                            res.Add(item, d.GetName());
                        } else {
                            res.Add(item, string.Empty);
                        }
                        idx++;
                    }
                }
            }
            return res;
        }
        public static Dictionary<T, DisplayAttribute> GetDisplay<T>(Type t) {
            Dictionary<T, DisplayAttribute> res = new Dictionary<T, DisplayAttribute>();
            if(t != null && t.IsEnum) {
                var fieldinfos = t.GetFields(BindingFlags.Public | BindingFlags.Static);
                if(fieldinfos != null && fieldinfos.Length > 0) {
                    var lstfieldinfos = fieldinfos.ToList();
                    string[] names = Enum.GetNames(t);
                    var values = Enum.GetValues(t);
                    int idx = 0;
                    foreach(T item in values) {
                        var name = names[idx];
                        var field = lstfieldinfos.FirstOrDefault(x => x.Name == name);
                        lstfieldinfos.Remove(field);
                        var des = field.GetCustomAttributes(typeof(DisplayAttribute), false);
                        if(des != null && des.Length > 0) {
                            var d = des[0] as DisplayAttribute;
                            res.Add(item, d);
                        } else {
                            // Unlike the string variants, a member without DisplayAttribute maps
                            // to null, so callers must check the value before using it.
                            res.Add(item, null);
                        }
                        idx++;
                    }
                }
            }
            return res;
        }
        public static Dictionary<int, string> GetDisplayName(Type t) {
            return GetDisplayName<int>(t);
        }
        public static IEnumerable<T> GetValues<T>() {
            // OfType keeps only the values of type T, so a T unrelated to the enum yields an empty
            // sequence.
            return GetValues(typeof(T)).OfType<T>();
        }
        public static IEnumerable<object> GetValues(Type enumType) {
            // This check runs at call time because the method is not an iterator, so a non-enum
            // type throws at once even though the query below is deferred.
            if(!enumType.IsEnum) {
                throw new ArgumentException("enumType must be an Enum type", "enumType");
            } else {
                // GetFields() also returns the instance field that holds an enum's value;
                // IsLiteral keeps only the constants. For a static field GetValue ignores its
                // argument.
                return from field in enumType.GetFields() where field.IsLiteral select field.GetValue(enumType);
            }
        }
    }
}
