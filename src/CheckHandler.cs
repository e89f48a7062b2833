using System.Collections.Generic;

namespace CheckLibrary
{
    /// <summary>
    /// 执行到期规则的委托，Global.RunCheck 异步调用
    /// </summary>
    internal delegate void CheckHandler(List<CheckToolRuleModelV2> rulelist);
}
