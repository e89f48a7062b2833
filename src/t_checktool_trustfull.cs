/*
 * A record keyed by pkid for a store id and machine sn, with an integer flag and an end date; it
 * is the payload of ResponseTrustFullModel.
 */
using System;

namespace CheckLibrary
{
    internal class t_checktool_trustfull
    {   
        public decimal pkid { set; get; }
 
        public string id { set; get; }
 
        public string sn { set; get; }

        public int flag { set; get; }

        public DateTime enddate { set; get; }
    }
}
