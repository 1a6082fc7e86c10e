/*
 * Declares a callback type that takes one SchemeUtilsEventArgs and returns nothing.
 */
namespace CarpaServer.SelectScheme
{
    public delegate void SchemeUtilsEventHandler(SchemeUtilsEventArgs args);
}
