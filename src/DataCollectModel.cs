/*
 * Groups check-list rows with a pkids string. The constructor sets pkids to empty and list to an
 * empty list, so callers can append without null checks.
 */
using System.Collections.Generic;

namespace CheckLibrary
{
    class DataCollectModel
    {
        public DataCollectModel()
        {
            pkids = "";
            list = new List<t_checktool_list>();
        }

        public string pkids { set; get; }

        public List<t_checktool_list> list { set; get; }
    }
}
