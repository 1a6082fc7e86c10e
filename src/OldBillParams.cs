/*
 * A serializable set of query filters held in public fields, mostly strings; isini is the only
 * numeric field and is 0 unless it is set.
 */
using System;

/// <summary>
/// OldBillPagerSource 的查询参数
/// </summary>
[Serializable]
public class OldBillParams
{
    public string strProcName;
    public string startDate;
    public string endDate;
    public string dealbtypeid;
    public string etypeid;
    public string ktypeid;
    public string ptypeid;
    public string chvOperatorID;
    public string billType;
    public string sh;
    public string stypeid;
    public int isini;
    public string querytype;
    public string cid;
    public string btypeid;
    public string areatypeid;
    public string checketypeid;
    public string explain;
    public string comment;
}
