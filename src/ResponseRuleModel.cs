/*
 * Two rule responses that differ only in the element type of data: t_checktool_rule or
 * CheckToolRuleModelV2. Each constructor sets data to an empty list, so a Count check on a reply
 * without rules sees zero rather than null.
 */
using System.Collections.Generic;

namespace CheckLibrary
{
    internal class ResponseRuleModel : ResponseModel
    {
        public ResponseRuleModel()
        {
            data = new List<t_checktool_rule>();
        }

        public List<t_checktool_rule> data { set; get; }
    }

    internal class ResponseRuleModelV2: ResponseModel
    {
        public ResponseRuleModelV2()
        {
            data = new List<CheckToolRuleModelV2>();
        }

        public List<CheckToolRuleModelV2> data { set; get; }
    }
}
