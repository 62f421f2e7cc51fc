/*
 * Writes objects to files and reads them back in three formats: binary through BinaryFormatter,
 * XML through XmlSerializer, and JSON through Json.NET. Binary reading installs a RestrictedBinder
 * that limits which types the stream may name. The XML-to-string overload goes through a temporary
 * file that it always deletes. The file-writing methods create or overwrite the target file.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml.Serialization;

namespace sollazo.Helpers
{
    public class SerializerHelper
    {
        //二进制序列化到文件  
        public static void BinarySerialize(string filename, object obj)
        {
            using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(fs, obj);
            }
        }

        //从二进制文件反序列化得到对象  
        public static T BinaryDeserialize<T>(string filename)
        {
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // The binder is keyed to T's assembly, so types declared there pass, and types
                // from other assemblies are rejected unless IsAllowed lists them.
                formatter.Binder = new RestrictedBinder(typeof(T).Assembly);
                T t = (T)formatter.Deserialize(fs);
                return t;
            }
        }

        //仅允许目标程序集内的类型及基础类型参与反序列化
        private class RestrictedBinder : SerializationBinder
        {
            private readonly Assembly _assembly;

            public RestrictedBinder(Assembly assembly)
            {
                _assembly = assembly;
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Resolves the name recorded in the stream. A name that cannot be loaded yields
                // null and is refused with the same exception as a disallowed type, which stops
                // deserialization.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("不允许反序列化的类型: " + typeName);
                return type;
            }

            private bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, so int[] passes and an array of an
                // outside type does not.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsGenericType)
                {
                    if (!type.GetGenericArguments().All(IsAllowed))
                        return false;
                    var definition = type.GetGenericTypeDefinition();
                    // Generic types need every argument allowed. List<string> passes here, while
                    // Dictionary<string,int> has allowed arguments but a different definition, so
                    // it falls through to the checks below and fails them.
                    if (definition == typeof(List<>) || definition == typeof(Nullable<>))
                        return true;
                }
                // Apart from types in the target assembly, only primitives, enums, string and the
                // listed common value types are accepted.
                return type.Assembly == _assembly
                    || type.IsPrimitive
                    || type.IsEnum
                    || type == typeof(string)
                    || type == typeof(decimal)
                    || type == typeof(DateTime)
                    || type == typeof(TimeSpan)
                    || type == typeof(Guid);
            }
        }

        //XML 序列化到文件
        public static void XmlSerialize(string filename, object obj)
        {
            using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                XmlSerializer serializer = new XmlSerializer(obj.GetType());
                serializer.Serialize(fs, obj);
            }
        }

        //XML 文件反序列化得到对象
        public static T XmlDeserialize<T>(string filename)
        {
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                T t = (T)serializer.Deserialize(fs);
                return t;
            }
        }
        //XML 序列化到字符串
        public static string XmlSerialize(object obj)
        {
            // The temporary name is the first eight bytes of a new Guid read as a 64-bit integer,
            // which may be negative and print with a leading minus sign.
            var file = BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0).ToString();
            var physicsFile = UtilHelper.GetCurrentDirectory() + file + ".txt";

            try
            {
                using (FileStream fs = new FileStream(physicsFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    Type type = obj.GetType();
                    XmlSerializer serializer = new XmlSerializer(type);
                    serializer.Serialize(fs, obj);
                }

                var xml = File.ReadAllText(physicsFile);

                return xml;
            }
            finally
            {
                // Runs whether serializing or reading succeeded or threw, so the temporary file is
                // removed either way.
                File.Delete(physicsFile);
            }
        }

        public static void JsonSerialize(string filename,object obj)
        {
            string jsonText = JsonConvert.SerializeObject(obj);
            // Overwrites any existing file. The text is encoded with Encoding.Default, which
            // depends on the runtime and the system.
            File.WriteAllText(filename,jsonText, Encoding.Default);
        }

        public static T JsonDeserialize<T>(string filename)
        {
            //与 JsonSerialize 写入时的编码一致
            string jsonText = File.ReadAllText(filename, Encoding.Default);
            return JsonConvert.DeserializeObject<T>(jsonText);
        }
    }
}
