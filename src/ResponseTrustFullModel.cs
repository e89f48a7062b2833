/*
 * A response whose data is a single t_checktool_trustfull record. Unlike the list responses, data
 * is not initialized and stays null when the reply lacks it.
 */
namespace CheckLibrary
{
    internal class ResponseTrustFullModel : ResponseModel
    {
        public t_checktool_trustfull data { set; get; }
    }
}
