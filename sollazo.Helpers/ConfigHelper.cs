/*
 * Keeps one lazily loaded settings object per type T, read from and written to config.dat in the
 * application directory with the binary serializer. Instance loads the object on first access,
 * Reload re-reads the file, and Save writes the cached object back. Each closed generic type has
 * its own static field, so different T values cache separately but share the same file name.
 * ReadConfigs and SetConfigInfo copy property values by name from one T into another.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace sollazo.Helpers
{
    public class ConfigHelper<T> where T: class, new()
    {
        private static T _instance;
        public static T Instance
        {
            get
            {
                if (_instance == null)
                    _instance = Get();
                return _instance;
            }
        }

        private static T Get()
        {
            try
            {
                var file = UtilHelper.GetCurrentDirectory() + "config.dat";
                // A missing file, a null result or any exception while reading all produce a
                // default new T() instead of an error.
                if (!File.Exists(file))
                {
                    _instance = new T();
                    return _instance;
                }

                var cfg = SerializerHelper.BinaryDeserialize<T>(file);
                if (cfg == null)
                {
                    _instance = new T();
                    return _instance;
                }
                _instance = cfg;
                return _instance;
            }
            catch
            {
                _instance = new T();
                return _instance;
            }
        }

        private static void ReadConfigs(T src, T des)
        {
            PropertyInfo[] properties = typeof(T).GetProperties();
            foreach (PropertyInfo pi in properties)
            {
                if (!pi.CanRead || !pi.CanWrite)
                    continue;
                var value = pi.GetValue(src, null);
                if (value == null)
                    continue;
                var old_value = pi.GetValue(des, null);
                // Copies into the object that des already holds for this property rather than
                // replacing it, so that object must be non-null.
                SetConfigInfo(value, old_value);
            }
        }

        private static void SetConfigInfo(object src, object des)
        {
            var src_properties = src.GetType().GetProperties();
            var des_properties = des.GetType().GetProperties();

            var src_names = src_properties.Select(x => x.Name).ToList();

            foreach (var pi in des_properties)
            {
                // Only properties that exist by name on both sides and are both readable and
                // writable are copied.
                if (!src_names.Contains(pi.Name))
                    continue;
                if (!pi.CanRead || !pi.CanWrite)
                    continue;
                var value = pi.GetValue(src, null);

                pi.SetValue(des, value, null);
            }
        }

        public static void Reload()
        {
            _instance = Get();
        }

        public static void Save()
        {
            // Calling Save before Instance or Reload writes a default T over the existing file.
            if (_instance == null)
                _instance = new T();
            var file = UtilHelper.GetCurrentDirectory() + "config.dat";
            SerializerHelper.BinarySerialize(file, _instance);
        }
    }
}
