/*
 * Batches what one pass produces: rows to update, list rows to insert and collection results to
 * insert. The constructor creates all three lists empty, so a pass with nothing to record still
 * has non-null lists.
 */
using System.Collections.Generic;

namespace CheckLibrary
{
    /// <summary>
    /// 收集 update执行语句
    /// 收集 insert执行语句
    /// 收集insert 校验结果 表
    /// </summary>
    class DataCollectModelV2
    {
        public DataCollectModelV2()
        {
            listUpdate = new List<CheckListUpdateModel>();
            listInsert = new List<t_checktool_list>();
            collectInsert = new List<t_checktool_collect>();
        }

        public List<CheckListUpdateModel> listUpdate  { set; get; }

        public List<t_checktool_list> listInsert { set; get; }

        public List<t_checktool_collect> collectInsert { set; get; }
    }
}
