/*
 * Holds the productId, lockNo and sqlType strings a rule request is made of; all three start null.
 */
namespace CheckLibrary
{
    class ReqRuleParamModelV2
    {
        public string productId { set; get; }

        public string lockNo { set; get; }

        public string sqlType { set; get; }
    }
}
