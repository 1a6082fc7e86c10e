/*
 * An empty class whose only member is a parameterless constructor that does nothing.
 */
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa;
namespace CarpaServer.Base
{
    public class Wsc
    {
        public Wsc()
        { 
       
        }
    }
}
