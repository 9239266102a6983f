/*
 * Holds the fields of one pick-list entry. ToString returns only Name, so any code that shows or
 * compares the entry by its text sees just the name.
 */
using Android.Util;
using Android.Content;

namespace ERP_CONNECT
{
    public class spinnerdata
    {
        public long Id{ get; set; }
        public string Name{ get; set; }
        public string ccid { get; set; }
        public string Code { get; set; }
        public string balance { get; set; }
        public string ApplicationID { get; set; }
        public string Prefix { get; set; }
        public string StateID { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
