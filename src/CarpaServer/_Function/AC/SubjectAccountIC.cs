/*
 * Serves a paged report that pairs ledger subjects with combinations of auxiliary accounting
 * items. The constructor fixes the query parameters and stamps the current user onto them. DoQuery
 * passes those parameters, with defaults, to a stored procedure and then blanks repeated group
 * names in the returned rows. ExpandColumn turns the result's dynamic columns into caption groups
 * of five fields each. DoQuery's post-processing walks the rows in the order the procedure returns
 * them and keeps the last seen group codes in local variables, so its output depends on that row
 * order.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa;

using System.Data;

namespace CarpaServer.AC 
{
	#region AcSubjectAccountingItemCombinationReportPageData - 科目核算项目组合互查表
	/// <summary>
	/// Paged data source for the combination report; it also tells the pager how to expand the
	/// dynamic balance columns into grouped captions.
	/// </summary>
	[Serializable]
	public class AcSubjectAccountingItemCombinationReportPageData : Carpa.XiWa.Script.XWDbPagerDataSource, Carpa.Web.Script.IPagerDataColumnExpand
	{
		/// <summary>
		/// The base class receives the current user's connection string, so every query runs
		/// against that user's database.
		/// </summary>
		public AcSubjectAccountingItemCombinationReportPageData(Carpa.Web.Script.IHashObject pageParams) : base(UserInfo.ConnectionString)
		{
			// The caller's parameter object is kept by reference, so setting operatorid on the
			// next line also changes the caller's object and replaces any operatorid the client
			// sent.
			queryParams = pageParams;
			queryParams["operatorid"] = UserInfo.UserID;
		}

		/// <summary>
		/// Binds every report filter, runs the procedure, then rewrites the auxiliary name columns
		/// in place before the table is returned.
		/// </summary>
		protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
		{
			// Each missing key falls back to a fixed default. With no period keys the range is 0
			// to 1000, and with no assistcheckitems the items are "1,2,4" with a count of "3".
			dbHelper.AddParameter("@STypeId", queryParams.GetValue<string>("stypeid", "00001"));
			dbHelper.AddParameter("@Atypeids", queryParams.GetValue<string>("atypeid", ""));
			dbHelper.AddParameter("@stypeid1", queryParams.GetValue<string>("stypeid1", ""));
            dbHelper.AddParameter("@dtypeid", queryParams.GetValue<string>("dtypeid", ""));
            dbHelper.AddParameter("@etypeid", queryParams.GetValue<string>("etypeid", ""));
            dbHelper.AddParameter("@btypeid", queryParams.GetValue<string>("btypeid", ""));
			dbHelper.AddParameter("@checkitemsdetail1", queryParams.GetValue<string>("checkitemsdetail1", ""));
			dbHelper.AddParameter("@checkitemsdetail2", queryParams.GetValue<string>("checkitemsdetail2", ""));
			dbHelper.AddParameter("@checkitemsdetail3", queryParams.GetValue<string>("checkitemsdetail3", ""));
			dbHelper.AddParameter("@checkitemsdetail4", queryParams.GetValue<string>("checkitemsdetail4", ""));
			dbHelper.AddParameter("@checkitemsdetail5", queryParams.GetValue<string>("checkitemsdetail5", ""));
			dbHelper.AddParameter("@fyear", queryParams.GetValue<string>("fyear", "2014"));
			dbHelper.AddParameter("@startfperiod", queryParams.GetValue<string>("startfperiod", "0"));
			dbHelper.AddParameter("@endfperiod", queryParams.GetValue<string>("endfperiod", "1000"));		
			dbHelper.AddParameter("@AssistCheckItems", queryParams.GetValue<string>("assistcheckitems", "1,2,4"));
			dbHelper.AddParameter("@AssistCheckItemCount", queryParams.GetValue<string>("assistcheckitemcount", "3"));
			dbHelper.AddParameter("@cid", queryParams.GetValue<string>("cid", "1"));
            dbHelper.AddParameter("@containallvoucher", queryParams.GetValue<string>("containallvoucher", "0"));
			dbHelper.AddParameter("@showall", queryParams.GetValue<string>("showall", "1"));
			dbHelper.AddParameter("@showsummary", queryParams.GetValue<string>("showsummary", "1"));
			// The operator is bound from UserInfo directly, not read back from queryParams.
			dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);
			
			// The rest of the method edits the rows of this returned table rather than building a
			// new one.
			var resultTable= dbHelper.ExecuteProcedure("Web_SubjectAccountingItemCombinationReport");
			//处理分组列小计
			string Assistsubjectname1="";string Assistsubjectname2="";string Assistsubjectname3="";string Assistsubjectname4="";
			string Assistsubjectname5="";string Assistsubjectname6="";string Assistsubjectname7="";string Assistsubjectname8="";string Assistsubjectname9="";
			
			// This is read as an int with a default of 1, while the procedure above was given a
			// default of "3". If the key is absent, the table comes back with no name blanking at
			// all.
			int Assistcount = queryParams.GetValue<int>("assistcheckitemcount", 1);
			// With fewer than two items there is no leading prefix to group on.
			if (Assistcount<2)
				return resultTable;
			for(int i=0;i<resultTable.Rows.Count;i++)
			{
				DataRow dr=resultTable.Rows[i];
				//第一个辅助核算代码为空的都是小计，清空非分组列名
				if(dr["AssistCheckItems1"].ToString()=="")
				{
					// Subtotal rows keep 合计 only in the first name column and 小计 only in columns 2
					// to 9; any other text in these columns is cleared. These rows leave the
					// remembered codes unchanged.
					dr["AssistCheckItemsfullname1"]=dr["AssistCheckItemsfullname1"].ToString()!=("合计")?"":dr["AssistCheckItemsfullname1"];
					dr["AssistCheckItemsfullname2"]=dr["AssistCheckItemsfullname2"].ToString()!=("小计")?"":dr["AssistCheckItemsfullname2"];
					dr["AssistCheckItemsfullname3"]=dr["AssistCheckItemsfullname3"].ToString()!=("小计")?"":dr["AssistCheckItemsfullname3"];
					dr["AssistCheckItemsfullname4"]=dr["AssistCheckItemsfullname4"].ToString()!=("小计")?"":dr["AssistCheckItemsfullname4"];
					dr["AssistCheckItemsfullname5"]=dr["AssistCheckItemsfullname5"].ToString()!=("小计")?"":dr["AssistCheckItemsfullname5"];
					dr["AssistCheckItemsfullname6"]=dr["AssistCheckItemsfullname6"].ToString()!=("小计")?"":dr["AssistCheckItemsfullname6"];
					dr["AssistCheckItemsfullname7"]=dr["AssistCheckItemsfullname7"].ToString()!=("小计")?"":dr["AssistCheckItemsfullname7"];
					dr["AssistCheckItemsfullname8"]=dr["AssistCheckItemsfullname8"].ToString()!=("小计")?"":dr["AssistCheckItemsfullname8"];
					dr["AssistCheckItemsfullname9"]=dr["AssistCheckItemsfullname9"].ToString()!=("小计")?"":dr["AssistCheckItemsfullname9"];
				}else{
					//比较前n-1个辅助核算代码与上一次记录的是否相同，不同则记录下来，相同则将前n-1个辅助核算名称置为空
					bool add;
					// The nested tests form a cascade over counts 9 down to 4. Only the level
					// whose test names the current count can report a changed prefix; every other
					// level sets its flag true and falls through. Control therefore reaches the
					// innermost else-if chain only when the first count−1 codes equal the
					// remembered ones.
					if (Assistcount==9 && !((Assistsubjectname1)==dr["AssistCheckItems1"].ToString() && Assistsubjectname2==dr["AssistCheckItems2"].ToString()
					    && Assistsubjectname3==dr["AssistCheckItems3"].ToString() && Assistsubjectname4==dr["AssistCheckItems4"].ToString()
					    && Assistsubjectname5==dr["AssistCheckItems5"].ToString() && Assistsubjectname6==dr["AssistCheckItems6"].ToString()
					    && Assistsubjectname7==dr["AssistCheckItems7"].ToString() && Assistsubjectname8==dr["AssistCheckItems8"].ToString()
					   ))  add=false;
					else
						add=true;
					if (!add)
					{
						// A new eight-code prefix starts a group. The codes are remembered and
						// this row keeps its names visible.
						Assistsubjectname1=dr["AssistCheckItems1"].ToString();
						Assistsubjectname2=dr["AssistCheckItems2"].ToString();
						Assistsubjectname3=dr["AssistCheckItems3"].ToString();
						Assistsubjectname4=dr["AssistCheckItems4"].ToString();
						Assistsubjectname5=dr["AssistCheckItems5"].ToString();
						Assistsubjectname6=dr["AssistCheckItems6"].ToString();
						Assistsubjectname7=dr["AssistCheckItems7"].ToString();
						Assistsubjectname8=dr["AssistCheckItems8"].ToString();
					} else {
						bool add1;
						if (Assistcount==8 && !((Assistsubjectname1)==dr["AssistCheckItems1"].ToString() && Assistsubjectname2==dr["AssistCheckItems2"].ToString()
						    && Assistsubjectname3==dr["AssistCheckItems3"].ToString() && Assistsubjectname4==dr["AssistCheckItems4"].ToString()
						    && Assistsubjectname5==dr["AssistCheckItems5"].ToString() && Assistsubjectname6==dr["AssistCheckItems6"].ToString()
						    && Assistsubjectname7==dr["AssistCheckItems7"].ToString()
						   ))  add1=false;
						else
							add1=true;
						if (!add1)
						{
							// Same step for a count of 8, comparing and storing a seven-code
							// prefix.
							Assistsubjectname1=dr["AssistCheckItems1"].ToString();
							Assistsubjectname2=dr["AssistCheckItems2"].ToString();
							Assistsubjectname3=dr["AssistCheckItems3"].ToString();
							Assistsubjectname4=dr["AssistCheckItems4"].ToString();
							Assistsubjectname5=dr["AssistCheckItems5"].ToString();
							Assistsubjectname6=dr["AssistCheckItems6"].ToString();
							Assistsubjectname7=dr["AssistCheckItems7"].ToString();
						} else {
							bool add2;
							if (Assistcount==7 && !((Assistsubjectname1)==dr["AssistCheckItems1"].ToString() && Assistsubjectname2==dr["AssistCheckItems2"].ToString()
							    && Assistsubjectname3==dr["AssistCheckItems3"].ToString() && Assistsubjectname4==dr["AssistCheckItems4"].ToString()
							    && Assistsubjectname5==dr["AssistCheckItems5"].ToString() && Assistsubjectname6==dr["AssistCheckItems6"].ToString()
							   ))  add2=false;
							else
								add2=true;
							if (!add2)
							{
								// Same step for a count of 7, using a six-code prefix.
								Assistsubjectname1=dr["AssistCheckItems1"].ToString();
								Assistsubjectname2=dr["AssistCheckItems2"].ToString();
								Assistsubjectname3=dr["AssistCheckItems3"].ToString();
								Assistsubjectname4=dr["AssistCheckItems4"].ToString();
								Assistsubjectname5=dr["AssistCheckItems5"].ToString();
								Assistsubjectname6=dr["AssistCheckItems6"].ToString();
							} else {
								bool add3;
								if (Assistcount==6 && !((Assistsubjectname1)==dr["AssistCheckItems1"].ToString() && Assistsubjectname2==dr["AssistCheckItems2"].ToString()
								    && Assistsubjectname3==dr["AssistCheckItems3"].ToString() && Assistsubjectname4==dr["AssistCheckItems4"].ToString()
								    && Assistsubjectname5==dr["AssistCheckItems5"].ToString()
								   ))  add3=false;
								else
									add3=true;
								if (!add3)
								{
									// Same step for a count of 6, using a five-code prefix.
									Assistsubjectname1=dr["AssistCheckItems1"].ToString();
									Assistsubjectname2=dr["AssistCheckItems2"].ToString();
									Assistsubjectname3=dr["AssistCheckItems3"].ToString();
									Assistsubjectname4=dr["AssistCheckItems4"].ToString();
									Assistsubjectname5=dr["AssistCheckItems5"].ToString();
								} else {
									bool add4;
									if (Assistcount==5 && !((Assistsubjectname1)==dr["AssistCheckItems1"].ToString() && Assistsubjectname2==dr["AssistCheckItems2"].ToString()
									    && Assistsubjectname3==dr["AssistCheckItems3"].ToString() && Assistsubjectname4==dr["AssistCheckItems4"].ToString()
									   ))  add4=false;
									else
										add4=true;
									if (!add4)
									{
										// Same step for a count of 5, using a four-code prefix.
										Assistsubjectname1=dr["AssistCheckItems1"].ToString();
										Assistsubjectname2=dr["AssistCheckItems2"].ToString();
										Assistsubjectname3=dr["AssistCheckItems3"].ToString();
										Assistsubjectname4=dr["AssistCheckItems4"].ToString();
									} else {
										bool add5;
										if (Assistcount==4 && !((Assistsubjectname1)==dr["AssistCheckItems1"].ToString() && Assistsubjectname2==dr["AssistCheckItems2"].ToString()
										    && Assistsubjectname3==dr["AssistCheckItems3"].ToString() 
										   ))  add5=false;
										else
											add5=true;
										if (!add5)
										{
											// Same step for a count of 4, using a three-code
											// prefix.
											Assistsubjectname1=dr["AssistCheckItems1"].ToString();
											Assistsubjectname2=dr["AssistCheckItems2"].ToString();
											Assistsubjectname3=dr["AssistCheckItems3"].ToString();
										} else {
											// Counts 3 and 2 test for a change directly. Example
											// with a count of 3 and detail rows (A,X,p), (A,X,q),
											// (A,Y,r): the first row stores A,X and stays visible.
											// The second matches, so its first two names are
											// cleared below. The third differs at Y, so it stores
											// A,Y and stays visible.
											if (Assistcount==3 && ((Assistsubjectname1)!=dr["AssistCheckItems1"].ToString() || Assistsubjectname2!=dr["AssistCheckItems2"].ToString()))
											{
												Assistsubjectname1=dr["AssistCheckItems1"].ToString();
												Assistsubjectname2=dr["AssistCheckItems2"].ToString();
											}else if (Assistcount==2 && ((Assistsubjectname1)!=dr["AssistCheckItems1"].ToString()))
											{
												Assistsubjectname1=dr["AssistCheckItems1"].ToString();
											}else if(Assistcount==9)
											{
												// Reached for a count of 9 only when the first eight
												// codes repeat the previous group's. Those eight
												// names are blanked, so just the ninth item shows
												// under the group heading. Counts above 9 match no
												// branch and leave the row as it is.
												dr["AssistCheckItemsfullname1"]="";
											    dr["AssistCheckItemsfullname2"]="";
											    dr["AssistCheckItemsfullname3"]="";
											    dr["AssistCheckItemsfullname4"]="";
											    dr["AssistCheckItemsfullname5"]="";
											    dr["AssistCheckItemsfullname6"]="";
											    dr["AssistCheckItemsfullname7"]="";
											    dr["AssistCheckItemsfullname8"]="";
											}else if(Assistcount==8)
											{
												dr["AssistCheckItemsfullname1"]="";
											    dr["AssistCheckItemsfullname2"]="";
											    dr["AssistCheckItemsfullname3"]="";
											    dr["AssistCheckItemsfullname4"]="";
											    dr["AssistCheckItemsfullname5"]="";
											    dr["AssistCheckItemsfullname6"]="";
											    dr["AssistCheckItemsfullname7"]="";
											}
											else if(Assistcount==7)
											{
												dr["AssistCheckItemsfullname1"]="";
											    dr["AssistCheckItemsfullname2"]="";
											    dr["AssistCheckItemsfullname3"]="";
											    dr["AssistCheckItemsfullname4"]="";
											    dr["AssistCheckItemsfullname5"]="";
											    dr["AssistCheckItemsfullname6"]="";
											}
											else if(Assistcount==6)
											{
												dr["AssistCheckItemsfullname1"]="";
											    dr["AssistCheckItemsfullname2"]="";
											    dr["AssistCheckItemsfullname3"]="";
											    dr["AssistCheckItemsfullname4"]="";
											    dr["AssistCheckItemsfullname5"]="";
											}
											else if(Assistcount==5)
											{
												dr["AssistCheckItemsfullname1"]="";
											    dr["AssistCheckItemsfullname2"]="";
											    dr["AssistCheckItemsfullname3"]="";
											    dr["AssistCheckItemsfullname4"]="";
											}
											else if(Assistcount==4)
											{
												dr["AssistCheckItemsfullname1"]="";
											    dr["AssistCheckItemsfullname2"]="";
											    dr["AssistCheckItemsfullname3"]="";
											}
											else if(Assistcount==3)
											{
												dr["AssistCheckItemsfullname1"]="";
											    dr["AssistCheckItemsfullname2"]="";
											}
											else if(Assistcount==2)
											{
												dr["AssistCheckItemsfullname1"]="";
											}

										}
									}
								}
							}
						}
					}
				}
			}
			// Subtotal and detail rows are both modified in place; no rows are added or removed.
			return resultTable;
		}
		
		#region IPagerDataColumnExpand 成员
        public void ExpandColumn(Carpa.Web.Script.ColumnExpandInfo info)
        {
            // Reads the table produced by the query; the columns used below come from that
            // result's schema.
            DataTable dt = QueryData;

            info.Name = "Customer";

            // Starts at column 20 and steps by 5, so it reads columns 20, 25, 30 and so on. Each
            // dynamic item is treated as a run of five consecutive columns, and only the first
            // column of each run is used.
            for (int i = 20; i < TableColumnCount; i = i + 5)
            {
                string tmp_text = dt.Columns[i].ColumnName;
                // Drops the last two characters of the column name to get the caption; a column
                // named "AB方向" gives "AB". A name shorter than two characters makes Substring
                // throw.
                tmp_text = tmp_text.Substring(0, tmp_text.Length - 2);
                // A caption that is already present, or that ends up empty, is skipped, so each
                // caption appears once.
                if (info.Captions.Contains(tmp_text) || string.Equals(tmp_text, string.Empty))
                    continue;

                // Each caption maps to five fields in fixed order: direction, opening balance,
                // debit, credit and closing balance. These are the same name plus a suffix.
                info.Captions.Add(tmp_text);
                info.DataFields.Add(tmp_text + "方向");
                info.DataFields.Add(tmp_text + "期初余额");
                info.DataFields.Add(tmp_text + "借方");
                info.DataFields.Add(tmp_text + "贷方");
                info.DataFields.Add(tmp_text + "期末余额");
            }
        }//func
		#endregion
	}//class
	#endregion
	
	
}//namespace
