/*
 * A response whose data is a list of check-list rows. The base constructor sets success and msg,
 * and this one sets data to an empty list, so a reply without data reads as zero rows.
 */
using System.Collections.Generic;

namespace CheckLibrary
{
    internal class ResponseListModel : ResponseModel
    {
        public ResponseListModel()
        {
            data = new List<CheckListModel>();
        }

        public List<CheckListModel> data { set; get; }
    }
}
