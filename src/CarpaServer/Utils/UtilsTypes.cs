/*
 * Holds small enums and delegate types for utility code; five of the enums carry the Carpa WebType
 * attribute, and two delegates stand for fetching configuration data and per-user data.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Utils
{
    [WebType]
    public enum BtypeTypeEnum
    {
        Btype = 1,
        Dealbtype = 2
    }

    [WebType]
    public enum CargoNameList
    {
        CargoId,
        InCargoId,
        OutCargoId
    }

    /// <summary>
    /// A parameterless source of configuration returned as an IHashObject.
    /// </summary>
    public delegate IHashObject GetConfigData();

    /// <summary>
    /// A generic lookup that returns a T for a user ID string.
    /// </summary>
    public delegate T GetUserData<T>(string userID);

    [WebType]
    public enum GridNameList
    {
        Grid,
        GridIn,
        GridOut
    }

    [WebType]
    public enum LoginModeEnum
    {
        GeneralLogin,
        AssociateLogin
    }

    [WebType]
    public enum SalePriceTypeList
    {
        /// <summary>
        /// Price levels start at 1, so presaleprice N has the value N; retail, top and low prices
        /// follow as 11, 12 and 13.
        /// </summary>
        presaleprice1 = 1,
        presaleprice2 = 2,
        presaleprice3 = 3,
        presaleprice4 = 4,
        presaleprice5 = 5,
        presaleprice6 = 6,
        presaleprice7 = 7,
        presaleprice8 = 8,
        presaleprice9 = 9,
        presaleprice10 = 10,
        retailprice = 11,
        topsaleprice = 12,
        lowsaleprice = 13
    }
}
