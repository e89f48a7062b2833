/*
 * The base response shape. success defaults to true and msg to empty, so a reply that leaves them
 * out counts as successful; ResponseDataModel adds an untyped data payload.
 */
namespace CheckLibrary
{
    internal class ResponseModel
    {
        public ResponseModel()
        {
            success = true;
            msg = string.Empty;
        }

        public bool success { set; get; }

        public string msg { set; get; }
    }

    internal class ResponseDataModel : ResponseModel
    {
        public object data { set; get; }
    }
}
