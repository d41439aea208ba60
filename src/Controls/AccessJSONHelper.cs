/*
 * Reads Access.json from the application base directory once, in the static constructor, into a
 * list of BuryingPointEntity exposed read-only through AccessEntity. A missing file makes the type
 * fail to initialize, and an empty file leaves the list null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace DigiBook.Controls
{
    public class AccessJSONHelper
    {

        #region  构造 成员属性


        static AccessJSONHelper()
        {
            #region 初始化 数据源
            string accessJson = File.ReadAllText(System.AppDomain.CurrentDomain.BaseDirectory + @"\Access.json");
            if (!string.IsNullOrEmpty(accessJson))
            {
                _buryingPointEntity = JsonConvert.DeserializeObject<List<BuryingPointEntity>>(accessJson);
            }
            #endregion

        }

        static readonly List<BuryingPointEntity> _buryingPointEntity;
        #endregion


        public static List<BuryingPointEntity> AccessEntity { get { return _buryingPointEntity; } }
    }
}
