/*
 * Carries the fields of an image upload: the posted file plus the user name, position and size
 * values, all held as strings. The NotEmpty validator is attached only to the file field.
 */
using System ;
using Carpa.Web.Validation.Validators;
using Carpa.Web.Ajax;
using System.Drawing.Imaging;
using System.Web;
using System.IO;
using System.Web.UI.HtmlControls;
using System.Web.UI;

using Carpa.Web.Script;
using Carpa.Web.Common;

namespace CarpaServer.Service
{
    public class FileInfo
    {
        public String imgusername;
        public String posisionleft;
        public String posisiontop;
        public String withsize;
        public String hightsize;
        [Carpa.Web.Validation.Validators.NotEmpty]
        public HttpPostedFile logoimg;
    }
}
