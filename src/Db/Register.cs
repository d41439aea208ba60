/*
 * Reads and writes string values under HKEY_LOCAL_MACHINE\SOFTWARE\DigiBook in the Windows
 * registry. The static constructor creates the DigiBook key the first time the class is used.
 * GetValue and SetValue open it through CreateSubKey, which opens the key or creates it when
 * absent. Each method opens SOFTWARE for writing, which under HKEY_LOCAL_MACHINE normally needs an
 * elevated process.
 */
using Microsoft.Win32;

namespace DigiBook.Db
{
    public class Register
    {
        private static readonly string SOFTWARE_NAME = "DigiBook";
        private static readonly string REGISTRY_PATH = "SOFTWARE";
        private static readonly Register.keyType REGISTRY_KEY = Register.keyType.HKEY_LOCAL_MACHINE;

        /// <summary>
        /// 初始化注册表项
        /// </summary>
        static Register()
        {
            // Creates the application key before the first GetValue or SetValue call.
            if (!isExist(SOFTWARE_NAME))
            {
                createRegistry(SOFTWARE_NAME);
            }
        }

        /// <summary>
        /// 创建注册表
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static bool createRegistry(string name)
        {
            RegistryKey software = ((RegistryKey)getRegistryKey(REGISTRY_KEY)).OpenSubKey(REGISTRY_PATH, true);
            bool result = software?.CreateSubKey(name) == null;
            software.Close();
            return result;
        }

        /// <summary>
        /// 获取值
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetValue(string name)
        {
            using (RegistryKey software = ((RegistryKey)getRegistryKey(REGISTRY_KEY)).OpenSubKey(REGISTRY_PATH, true))
            using (RegistryKey appKey = software.CreateSubKey(SOFTWARE_NAME))
            {
                if (appKey == null)
                {
                    return null;
                }
                // A missing value yields null, and a non-string value comes back as its ToString
                // text.
                return appKey.GetValue(name)?.ToString();
            }
        }

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public static void SetValue(string name, string value)
        {
            using (RegistryKey software = ((RegistryKey)getRegistryKey(REGISTRY_KEY)).OpenSubKey(REGISTRY_PATH, true))
            using (RegistryKey appKey = software.CreateSubKey(SOFTWARE_NAME))
            {
                if (appKey == null)
                {
                    return;
                }
                // Passing a string stores a REG_SZ value, replacing any earlier value of the same
                // name.
                appKey.SetValue(name, value);
            }
        }

        /// <summary>
        /// 判断注册表中是否存在key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private static bool isExist(string key)
        {
            // False when SOFTWARE cannot be opened or has no subkey with the given name.
            RegistryKey software = ((RegistryKey)getRegistryKey(REGISTRY_KEY)).OpenSubKey(REGISTRY_PATH, true);
            if (software == null || (software.OpenSubKey(key) == null))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取注册表对象
        /// </summary>
        /// <param name="keytype"></param>
        /// <returns></returns>
        private static object getRegistryKey(Register.keyType keytype)
        {
            // Maps the enum to the matching predefined hive, and a value outside the listed cases
            // leaves null. The result is typed object, so each caller casts it back to
            // RegistryKey.
            RegistryKey registrykey = null;
            switch (keytype)
            {
                case Register.keyType.HKEY_CLASS_ROOT:
                    registrykey = Registry.ClassesRoot;
                    break;

                case Register.keyType.HKEY_CURRENT_USER:
                    registrykey = Registry.CurrentUser;
                    break;

                case Register.keyType.HKEY_LOCAL_MACHINE:
                    registrykey = Registry.LocalMachine;
                    break;

                case Register.keyType.HKEY_USERS:
                    registrykey = Registry.Users;
                    break;

                case Register.keyType.HKEY_CURRENT_CONFIG:
                    registrykey = Registry.CurrentConfig;
                    break;
            }
            return registrykey;
        }

        #region ENUM

        /// <summary>
        /// Names the predefined registry hives; only HKEY_LOCAL_MACHINE is used, through
        /// REGISTRY_KEY.
        /// </summary>
        private enum keyType
        {
            HKEY_CLASS_ROOT,
            HKEY_CURRENT_USER,
            HKEY_LOCAL_MACHINE,
            HKEY_USERS,
            HKEY_CURRENT_CONFIG
        }
        #endregion
    }
}
