/*
 * Turns enum values into display text taken from their Description attribute, and builds
 * value/text lists for a whole enum type. The int and byte overloads parse a number into the enum
 * and then reuse GetEnumDescription. GetEnums runs every defined value through that same path.
 */
using sollazo.Models;
using sollazo.Models.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace sollazo.Helpers
{
    public static class EnumHelper
    {
        public static string GetEnumDescription(this Enum enumValue)
        {
            string value = enumValue.ToString();
            FieldInfo field = enumValue.GetType().GetField(value);
            // A value with no named member, such as 7 in an enum that defines only 1 and 2,
            // formats as "7", has no matching field, and yields an empty string.
            if (field == null)
                return "";
            object[] objs = field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            // Without a Description attribute, the member name itself is returned.
            if (objs == null || objs.Length == 0)
                return value;
            DescriptionAttribute descriptionAttribute = (DescriptionAttribute)objs[0];
            return descriptionAttribute.Description;
        }

        public static string GetEnumDescriptionByValue(this int value, Type enumType)
        {
            if (!enumType.IsEnum)
                throw new CustomException("不是枚举类型");
            var t = (System.Enum)Enum.Parse(enumType, value.ToString());
            return GetEnumDescription(t);
        }

        public static string GetEnumDescriptionByValue(this byte value, Type enumType)
        {
            return GetEnumDescriptionByValue((int)value, enumType);
        }

        public static List<EnumModel> GetEnums(Type enumType)
        {
            if (!enumType.IsEnum)
                throw new CustomException("不是枚举类型");

            Array arr = enumType.GetEnumValues();
            List<EnumModel> lst = new List<EnumModel>();
            foreach (var item in arr)
            {
                // This unboxing cast succeeds only for enums whose underlying type is int; other
                // underlying types throw.
                int value = (int)item;
                string text = GetEnumDescriptionByValue(value, enumType);
                lst.Add(new EnumModel
                {
                    Text = text,
                    Value = value
                });
            }

            return lst;
        }
    }
}
